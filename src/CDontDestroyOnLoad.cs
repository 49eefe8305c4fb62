/*
 * Marks the host object to persist across scene loads, once per instance, recording it by instance
 * ID in a static map; this is skipped entirely while ProSingleton.Instance is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class CDontDestroyOnLoad : MonoBehaviour {

    private static Dictionary<int, GameObject> staticObjects = new Dictionary<int, GameObject>();
    public CDontDestroyOnLoad() {}

    void Awake() {
        GameObject obj;
        // The lookup keeps a repeated Awake on the same instance from calling Add with a duplicate
        // key.
        if (!staticObjects.TryGetValue(gameObject.GetInstanceID(), out obj) && ProSingleton.Instance == null) {
            GameObject.DontDestroyOnLoad(gameObject);
            staticObjects.Add(gameObject.GetInstanceID(), gameObject);
        }
    }
}
