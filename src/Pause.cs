using UnityEngine;

/// <summary>
/// Stops the battle: every PauseComponent pauses its IPause components.
/// </summary>
public class Pause : MonoBehaviour
{
    public void PauseGame()
    {
        foreach (var item in FindObjectsOfType<PauseComponent>())
        {
            item.PauseObject();
        }
    }
}
