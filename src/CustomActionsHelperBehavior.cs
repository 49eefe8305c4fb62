using UnityEngine;

/// <summary>
/// Logs four empty lines at start.
/// </summary>
public class CustomActionsHelperBehavior : MonoBehaviour {
    // Use this for initialization
    void Start() {
        Debug.Log(string.Empty);
        Debug.Log(string.Empty);
        Debug.Log(string.Empty);
        Debug.Log(string.Empty);
    }

    // Update is called once per frame
    void Update() {

    }
}
