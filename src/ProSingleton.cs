using UnityEngine;

/// <summary>
/// Keeps the first instance across scene loads.
/// </summary>
public class ProSingleton : MonoBehaviour
{
    public static ProSingleton Instance
    {
        get
        {
            return _instance;
        }
    }

    static ProSingleton _instance = null;

    void Start()
    {
        // Runs in Start, so Instance is null during other Awake calls.
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
			_instance = this;
			DontDestroyOnLoad(this);
        }
    }
}
