using UnityEngine;


/// <summary>
/// Holds no state; Start only declares an unused local.
/// </summary>
public class RectTransUtility : MonoBehaviour

{
    // Use this for initialization

    void Start()

    {
        RectTransform rect;
    }

    // Update is called once per frame
    void Update()

    {
    }
}
