/*
 * Serializable city record; its links and rank live in private fields without SerializeField, so
 * Unity does not save them and they must be assigned at runtime.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CityInfo
{
	public string Type;
    public string StartLocation;
    public Vector2 RealPosition;
    public string NextCity;
    public string AtlasName;
    public string SpriteName;
    public bool IsStartCity;
    public bool IsDebugOnly;
    public string UnlockItem;

    public string GetNameKey() { return "city." + Type + "_name"; }
    
    public List<ShortcutPlace> ShortcutPlaces = new List<ShortcutPlace>();
    /// <summary>
    /// Swaps axes: map x is 108 plus RealPosition.y and map y is 90 minus RealPosition.x, so a
    /// RealPosition of (10, 20) maps to (128, 80).
    /// </summary>
    public Vector2 GetMapPosition() { return new Vector2(108 + RealPosition.y, 90 - RealPosition.x); }

	public CityInfo GetPrimaryLink() { return _PrimaryLink; }
	public void SetPrimaryLink(CityInfo value) { _PrimaryLink = value; }
	private CityInfo _PrimaryLink;

	public CityInfo GetSecondaryLink() { return _SecondaryLink; }
	public void SetSecondaryLink(CityInfo value) { _SecondaryLink = value; }
	private CityInfo _SecondaryLink;

	public int GetRank() { return _Rank; }
	public void SetRank(int value) { _Rank = value; }
	private int _Rank;
}
