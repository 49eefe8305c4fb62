using UnityEngine;

/// <summary>
/// Logs four empty lines at start.
/// </summary>
public class CustomActionsHelperBehavior : MonoBehaviour {
    // Use this for initialization
    void Start() {
        string text1 = string.Empty,
               text2 = string.Empty,
               text3 = string.Empty,
               text4 = string.Empty;
        Debug.Log(text1);
        Debug.Log(text2);
        Debug.Log(text3);
        Debug.Log(text4);
    }

    // Update is called once per frame
    void Update() {

    }
}
