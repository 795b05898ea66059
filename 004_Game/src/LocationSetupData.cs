/*
 * Records where the scene's LocationSetupPart objects are placed and puts them back, keeping one
 * shared list of items plus a list of variants. CaptureVariant snapshots every part in the scene,
 * and ActivateVariant applies the shared items and then the selected variant's items to the parts,
 * matching them by uid. Load reads the object stored under key "data" and, on any exception, falls
 * back to LoadLegacy, which reads the same bytes as the object's own flat keys. Save writes it
 * back under "data". Construction, RemoveVariant and Deserialize all keep at least one variant.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Backends;
using Core;
using Game;
using Tools.Components;
using UnityEngine;

public class LocationSetupData : SerializableObject
{
  private string id;
  private string name;
  private int selectedVariant;
  /// <summary>
  /// Items applied whichever variant is active; CaptureVariant rebuilds this list on every capture.
  /// </summary>
  private readonly List<LocationSetupItem> sharedItems = new List<LocationSetupItem>();
  /// <summary>
  /// One item list per variant; SelectedVariant indexes into this list.
  /// </summary>
  private readonly List<List<LocationSetupItem>> variants = new List<List<LocationSetupItem>>();

  /// <summary>
  /// Starts with one empty variant selected, no name and a fresh Guid as Id.
  /// </summary>
  public LocationSetupData()
  {
    this.variants.Add(new List<LocationSetupItem>());
    this.SelectedVariant = 0;
    this.Name = null;
    this.Id = Guid.NewGuid().ToString();
  }

  public LocationSetupData(string name)
  {
    this.variants.Add(new List<LocationSetupItem>());
    this.SelectedVariant = 0;
    this.Name = name;
    this.Id = Guid.NewGuid().ToString();
  }

  /// <summary>
  /// The id is used only for the warning and as the Id of a legacy result; the same bytes are
  /// parsed both times.
  /// </summary>
  public static LocationSetupData Load(string id, byte[] data)
  {
    try
    {
      DataReader reader = new DataReader(data, new DataReader.ObjectFactory(ObjectFactory.Create));
      return reader.GetObject<LocationSetupData>("data");
    }
    catch (Exception)
    {
      Debug.LogWarning("Can't load setup data " + id + ". Fallback to legacy format");
      return LocationSetupData.LoadLegacy(id, data);
    }
  }

  /// <summary>
  /// The name is the file handed to TextFile.ReadBytes; the path is used only in the warning and
  /// becomes the Id if the legacy fallback runs, which reads the file a second time.
  /// </summary>
  public static LocationSetupData Load(string name, string path)
  {
    try
    {
      byte[] data = TextFile.ReadBytes(name);
      DataReader reader = new DataReader(data, new DataReader.ObjectFactory(ObjectFactory.Create));
      return reader.GetObject<LocationSetupData>("data");
    }
    catch (Exception)
    {
      Debug.LogWarning("Can't load setup data " + path + ". Fallback to legacy format");
      return LocationSetupData.LoadLegacy(name, path);
    }
  }

  private static LocationSetupData LoadLegacy(string name, string path)
  {
    return LocationSetupData.LoadLegacy(path, TextFile.ReadBytes(name));
  }

  /// <summary>
  /// Exceptions from the legacy parse are logged, and the object is returned anyway with whatever
  /// Deserialize had set.
  /// </summary>
  private static LocationSetupData LoadLegacy(string id, byte[] data)
  {
    LocationSetupData setupData = new LocationSetupData();
    setupData.Id = id;
    try
    {
      DataReader importer = new DataReader(data, new DataReader.ObjectFactory(ObjectFactory.Create));
      setupData.Deserialize(id, importer);
    }
    catch (Exception ex)
    {
      Debug.LogException(ex);
    }
    return setupData;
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

  public string Name
  {
    get
    {
      return this.name;
    }
    set
    {
      this.name = value;
    }
  }

  public int VariantCount
  {
    get
    {
      return this.variants.Count;
    }
  }

  public int SelectedVariant
  {
    get
    {
      return this.selectedVariant;
    }
    private set
    {
      this.selectedVariant = value;
    }
  }

  public void Save(string name)
  {
    try
    {
      DataWriter writer = new DataWriter();
      writer.WriteSerializable("data", this);
      TextFile.WriteBytes(name, writer.ToBytes());
    }
    catch (Exception ex)
    {
      Debug.LogException(ex);
    }
  }

  /// <summary>
  /// An out-of-range index does nothing, and the last remaining variant is never removed. The
  /// selection moves down when an earlier variant goes, so it keeps pointing at the same list; for
  /// example, with 3 variants and 2 selected, removing 0 leaves 1 selected. Removing the selected
  /// variant resets the selection to 0.
  /// </summary>
  public void RemoveVariant(int index)
  {
    if (index < 0 || index >= this.variants.Count || this.variants.Count <= 1)
      return;
    this.variants.RemoveAt(index);
    if (this.SelectedVariant > index)
      this.SelectedVariant = this.SelectedVariant - 1;
    else if (this.SelectedVariant == index)
      this.SelectedVariant = 0;
  }

  /// <summary>
  /// The index is clamped into range, so with 2 variants an index of 5 selects 1 and an index of -3
  /// selects 0. Shared items go first, so a variant item for the same uid overrides them. Items
  /// whose uid matches no part in the scene are skipped.
  /// </summary>
  public void ActivateVariant(int index)
  {
    if (index < 0)
      index = 0;
    if (index >= this.variants.Count)
      index = this.variants.Count - 1;
    this.SelectedVariant = index;
    Dictionary<string, LocationSetupPart> partsByUid = LocationSetupData.FindPartsByUid();
    foreach (LocationSetupItem item in this.sharedItems)
    {
      if (partsByUid.ContainsKey(item.ObjectUid))
        item.ApplyTo(partsByUid[item.ObjectUid]);
    }
    foreach (LocationSetupItem item in this.variants[this.SelectedVariant])
    {
      if (partsByUid.ContainsKey(item.ObjectUid))
        item.ApplyTo(partsByUid[item.ObjectUid]);
    }
  }

  /// <summary>
  /// An index past the end reuses the last variant, and a negative index appends a new one. Because
  /// the shared list is rebuilt too, any capture also replaces the shared placements seen by every
  /// variant.
  /// </summary>
  public void CaptureVariant(int index)
  {
    if (index >= this.variants.Count)
      index = this.variants.Count - 1;
    if (index < 0)
    {
      this.variants.Add(new List<LocationSetupItem>());
      index = this.variants.Count - 1;
    }
    this.SelectedVariant = index;
    this.variants[index].Clear();
    this.sharedItems.Clear();
    foreach (LocationSetupPart setupPart in LocationSetupData.FindParts())
    {
      // Parts with NoLightmapsChanges false become shared items; the others are stored per
      // variant.
      if (!setupPart.NoLightmapsChanges)
        this.sharedItems.Add(new LocationSetupItem(setupPart));
      else
        this.variants[index].Add(new LocationSetupItem(setupPart));
    }
  }

  private static Dictionary<string, LocationSetupPart> FindPartsByUid()
  {
    LocationSetupPart[] parts = (LocationSetupPart[]) UnityEngine.Object.FindObjectsOfType(typeof (LocationSetupPart));
    // ToDictionary throws if two parts in the scene return the same key from GetUid().
    return parts.ToDictionary(x => x.GetUid());
  }

  private static IEnumerable<LocationSetupPart> FindParts()
  {
    return (LocationSetupPart[]) UnityEngine.Object.FindObjectsOfType(typeof (LocationSetupPart));
  }

  /// <summary>
  /// Shared items are read from "0", "1", … up to the first missing key; variant i holds items
  /// "s{i}p0", "s{i}p1", …. For example, the keys "0", "1", "n0", "s0p0" and "n1" give 2 shared
  /// items, a variant 0 with one item and an empty variant 1. The selection always comes back as 0.
  /// </summary>
  public void Deserialize(string id, DataReader importer)
  {
    this.Id = id;
    this.Name = importer.GetString("Name", null);
    this.sharedItems.Clear();
    this.variants.Clear();
    int sharedIndex = 0;
    while (importer.HasKey(string.Concat("", sharedIndex)))
      this.sharedItems.Add(importer.GetObject<LocationSetupItem>(string.Concat("", sharedIndex++)));
    // A variant is read if it has a first item or an "n{i}" marker, so data without markers still
    // loads its non-empty variants.
    for (int variantIndex = 0; importer.HasKey(string.Concat("s", variantIndex, "p0")) || importer.HasKey(string.Concat("n", variantIndex)); ++variantIndex)
    {
      List<LocationSetupItem> variantItems = new List<LocationSetupItem>();
      this.variants.Add(variantItems);
      int itemIndex = 0;
      while (importer.HasKey(string.Concat("s", variantIndex, "p", itemIndex)))
        variantItems.Add(importer.GetObject<LocationSetupItem>(string.Concat("s", variantIndex, "p", itemIndex++)));
    }
    if (this.variants.Count < 1)
      this.variants.Add(new List<LocationSetupItem>());
    this.SelectedVariant = 0;
  }

  /// <summary>
  /// Writes the key layout that Deserialize reads; SelectedVariant is not stored.
  /// </summary>
  public void serialize(DataWriter exporter)
  {
    // Name is written only when non-empty, and Deserialize then gives null.
    if (!string.IsNullOrEmpty(this.Name))
      exporter.WriteString("Name", this.Name);
    for (int index = 0; index < this.sharedItems.Count; ++index)
      exporter.WriteSerializable(string.Concat("", index), this.sharedItems[index]);
    // Each variant writes its "n{i}" marker (its item count), so a variant with no items is read
    // back too and does not cut off the variants after it.
    for (int variantIndex = 0; variantIndex < this.variants.Count; ++variantIndex)
    {
      exporter.WriteInt(string.Concat("n", variantIndex), this.variants[variantIndex].Count);
      for (int itemIndex = 0; itemIndex < this.variants[variantIndex].Count; ++itemIndex)
        exporter.WriteSerializable(string.Concat("s", variantIndex, "p", itemIndex), this.variants[variantIndex][itemIndex]);
    }
  }
}
