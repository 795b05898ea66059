/*
 * Indexes the CityMapObject components found under this transform so callers can look up a
 * location by type, the bank or the shop, and in the editor draws a red box marking a local X/Z
 * region. The index is built lazily by the first lookup and then never rebuilt, so objects added
 * or changed afterwards are not seen. Each public getter calls Initialize first, so callers need
 * no particular call order.
 */
using UnityEngine;
using System.Collections.Generic;
using App;

public class CityMapBehaviour : MonoBehaviour
{
    /// <summary>
    /// Filled only from objects with ObjectType Location and a non-empty LocationType; a later
    /// object with the same LocationType overwrites an earlier one.
    /// </summary>
    Dictionary<string, CityMapObject> locations;

    /// <summary>
    /// If several objects are Bank (or Shop), the last one visited wins; the field stays null when
    /// none exists.
    /// </summary>
    CityMapObject bank;
    CityMapObject shop;

    bool initialized;

	public float LocalX0;
	public float LocalX1;
	
	public float LocalZ0;
	public float LocalZ1;
	
	private void Initialize()
    {
        if (!initialized)
        {
            initialized = true;

            locations = new Dictionary<string, CityMapObject>();
            foreach (UnityEngine.Transform child in GameObjectUtils.GetChildren(transform))
            {
                CityMapObject mapObject = child.GetComponent<CityMapObject>();
                if (mapObject != null)
                {
                    switch (mapObject.ObjectType)
                    {
                        case CityMapObjectType.Location:
                            if (!string.IsNullOrEmpty(mapObject.LocationType))
                            {
                                locations[mapObject.LocationType] = mapObject;

                            }
                            break;
                        case CityMapObjectType.Bank:
                            bank = mapObject;
                            break;
                        case CityMapObjectType.Shop:
                            shop = mapObject;
                            break;
                    }
                }
            }
        }
    }


    /// <summary>
    /// Returns null for an unknown type instead of throwing; a null locationType would make the
    /// dictionary lookup throw.
    /// </summary>
    public CityMapObject FindLocation(string locationType)
    {
        Initialize();
        
        CityMapObject result;

        locations.TryGetValue(locationType, out result);
        
        return result;
    }

    public CityMapObject GetBank()
    {
        Initialize();

        return bank;
    }

    public CityMapObject GetShop()
    {
        Initialize();

        return shop;
    }

	/// <summary>
	/// Clamps the upper bounds so X1 &gt;= X0 and Z1 &gt;= Z0, writing the result back into the
	/// fields, then draws a box one local unit tall in the transform's local space.
	/// </summary>
	protected void OnDrawGizmos() {
		
		if(LocalX1 < LocalX0) {
			LocalX1 = LocalX0;
		}
		
		if(LocalZ1 < LocalZ0) {
			LocalZ1 = LocalZ0;
		}
		
		Matrix4x4 localToWorld = transform.localToWorldMatrix;
		
		Vector3 BottomLeft = localToWorld.MultiplyPoint(new Vector3(LocalX0, 0, LocalZ0));
		Vector3 BottomRight = localToWorld.MultiplyPoint(new Vector3(LocalX1, 0, LocalZ0));
		Vector3 TopRight = localToWorld.MultiplyPoint(new Vector3(LocalX1, 0, LocalZ1));
		Vector3 TopLeft = localToWorld.MultiplyPoint(new Vector3(LocalX0, 0, LocalZ1));
		
		Vector3 BottomLeftTop = localToWorld.MultiplyPoint(new Vector3(LocalX0, 1, LocalZ0));
		Vector3 BottomRightTop = localToWorld.MultiplyPoint(new Vector3(LocalX1, 1, LocalZ0));
		Vector3 TopRightTop = localToWorld.MultiplyPoint(new Vector3(LocalX1, 1, LocalZ1));
		Vector3 TopLeftTop = localToWorld.MultiplyPoint(new Vector3(LocalX0, 1, LocalZ1));
		
		Gizmos.color = Color.red;
		
		Gizmos.DrawLine(BottomLeft, BottomRight);
		Gizmos.DrawLine(BottomRight, TopRight);
		Gizmos.DrawLine(TopRight, TopLeft);
		Gizmos.DrawLine(TopLeft, BottomLeft);
		
		Gizmos.DrawLine(BottomLeftTop, BottomRightTop);
		Gizmos.DrawLine(BottomRightTop, TopRightTop);
		Gizmos.DrawLine(TopRightTop, TopLeftTop);
		Gizmos.DrawLine(TopLeftTop, BottomLeftTop);
		
		Gizmos.DrawLine(BottomLeft, BottomLeftTop);
		Gizmos.DrawLine(BottomRight, BottomRightTop);
		Gizmos.DrawLine(TopRight, TopRightTop);
		Gizmos.DrawLine(TopLeft, TopLeftTop);
	}
}
