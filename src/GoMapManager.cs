using UnityEngine;

/// <summary>
/// Holds the distance range (in metres) of the win chest shown on the map.
/// </summary>
public class GoMapManager : MonoBehaviour
{
    private static GoMapManager instance;

    public static GoMapManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("GoMapManager").AddComponent<GoMapManager>();
            }
            return instance;
        }
    }

    public int ChestMinDistance;
    public int ChestMaxDistance;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }
}
