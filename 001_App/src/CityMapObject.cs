/*
 * Tags a scene object with a map role and names, holds a runtime linked object, and gives it a
 * kinematic box collider if it has none.
 */
using UnityEngine;

public class CityMapObject : MonoBehaviour
{
    public CityMapObjectType ObjectType;
    public string LocationType;
    public string WorkType;

    GameObject linkedObject;

    public GameObject GetLinkedObject() { return linkedObject; }

    public void SetLinkedObject(GameObject value) { linkedObject = value; }

    protected void Start()
    {
        if (collider == null)
        {
            gameObject.AddComponent<BoxCollider>();
            gameObject.AddComponent<Rigidbody>().isKinematic = true;
        }
    }
}
