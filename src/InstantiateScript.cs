/*
 * Spawns the go prefab as a sibling of this object, with this object's pose and local scale, and
 * stores it as Current.TrackerObject.
 */
using BrileVel.Configuration;
using UnityEngine;

public class InstantiateScript : MonoBehaviour {
    public GameObject go;
    public void InstantiateGameObject() {
        var obj = Instantiate(go, transform.position, transform.rotation) as GameObject;
        obj.transform.parent = transform.parent;
        obj.transform.localScale = transform.localScale;
        Current.TrackerObject = obj;
    }
}
