using System;
using Game;
using Tools.Components;
using UnityEngine;

public class LocationSetupItem : Serializable
{
  private string id;
  private string objectUid;
  private Vector3 position;
  private Vector3 scale;
  private Quaternion rotation;

  public LocationSetupItem()
  {
  }

  /// <summary>
  /// Captures world position and rotation but local scale.
  /// </summary>
  public LocationSetupItem(LocationSetupPart part)
  {
    // Each capture gets a new Id; Read replaces it with the key the item was stored under.
    this.Id = Guid.NewGuid().ToString();
    this.ObjectUid = part.A();
    this.Position = part.transform.position;
    this.Scale = part.transform.localScale;
    this.Rotation = part.transform.rotation;
  }

  public string Id
  {
    get
    {
      return this.id;
    }
    private set
    {
      this.id = value;
    }
  }

  public string ObjectUid
  {
    get
    {
      return this.objectUid;
    }
    private set
    {
      this.objectUid = value;
    }
  }

  public Vector3 Position
  {
    get
    {
      return this.position;
    }
    private set
    {
      this.position = value;
    }
  }

  public Vector3 Scale
  {
    get
    {
      return this.scale;
    }
    private set
    {
      this.scale = value;
    }
  }

  public Quaternion Rotation
  {
    get
    {
      return this.rotation;
    }
    private set
    {
      this.rotation = value;
    }
  }

  public void ApplyTo(LocationSetupPart part)
  {
    // Position and rotation are set in world space, scale in local space, mirroring the capture.
    part.transform.position = this.Position;
    part.transform.localScale = this.Scale;
    part.transform.rotation = this.Rotation;
  }

  public void Read(string id, Reader importer)
  {
    this.Id = id;
    this.ObjectUid = importer.A("ObjectUid", (string) null);
    this.Position = importer.E("Position");
    this.Scale = importer.E("Scale");
    // Rotation is stored as a Vector4 in x, y, z, w order, matching Write.
    Vector4 vector4 = importer.e("Rotation");
    this.Rotation = new Quaternion(vector4.x, vector4.y, vector4.z, vector4.w);
  }

  public void Write(Writer exporter)
  {
    exporter.A("ObjectUid", this.ObjectUid);
    exporter.A("Position", this.Position);
    exporter.A("Scale", this.Scale);
    exporter.A("Rotation", new Vector4(this.Rotation.x, this.Rotation.y, this.Rotation.z, this.Rotation.w));
  }
}
