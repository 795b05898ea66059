/*
 * Captures one part's world position, local scale and world rotation together with its uid, and
 * ApplyTo writes them back onto a matching part's transform. It is stored as the keys ObjectUid,
 * Position, Scale and Rotation.
 */
using System;
using Backends;
using Game;
using Tools.Components;
using UnityEngine;

public class LocationSetupItem : SerializableObject
{
  private string id;
  private string objectUid;
  private Vector3 position;
  private Vector3 scale;
  private Quaternion rotation;

  /// <summary>
  /// Leaves every field at its default until Deserialize fills them in.
  /// </summary>
  public LocationSetupItem()
  {
  }

  public LocationSetupItem(LocationSetupPart part)
  {
    // Each capture gets a new Id; Deserialize replaces it with the key the item was stored under.
    this.Id = Guid.NewGuid().ToString();
    this.ObjectUid = part.GetUid();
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

  public string guid()
  {
    return this.Id;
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

  /// <summary>
  /// Sets world position and rotation but local scale, the same spaces the capturing constructor
  /// read, so the part's parent is left untouched.
  /// </summary>
  public void ApplyTo(LocationSetupPart part)
  {
    part.transform.position = this.Position;
    part.transform.localScale = this.Scale;
    part.transform.rotation = this.Rotation;
  }

  /// <summary>
  /// The id parameter is the key the item was stored under; a missing ObjectUid reads as null.
  /// </summary>
  public void Deserialize(string id, DataReader importer)
  {
    this.Id = id;
    this.ObjectUid = importer.GetString("ObjectUid", null);
    this.Position = importer.GetVector3("Position");
    this.Scale = importer.GetVector3("Scale");
    // Rotation is stored as a Vector4 in x, y, z, w order, matching serialize.
    Vector4 vector4 = importer.GetVector4("Rotation");
    this.Rotation = new Quaternion(vector4.x, vector4.y, vector4.z, vector4.w);
  }

  public void serialize(DataWriter exporter)
  {
    exporter.WriteString("ObjectUid", this.ObjectUid);
    exporter.WriteVector3("Position", this.Position);
    exporter.WriteVector3("Scale", this.Scale);
    exporter.WriteVector4("Rotation", new Vector4(this.Rotation.x, this.Rotation.y, this.Rotation.z, this.Rotation.w));
  }
}
