/*
 * On load, copies the scene's arena flag into PomeloScript and empties its queued actions while
 * holding that list's lock.
 */
using UnityEngine;

public class ArenaSceneDetect : MonoBehaviour
{
  
    public bool isArenaScene;

    private void Awake()
    {
        PomeloScript.Instance.IsArenaScene = isArenaScene;
        lock (PomeloScript.Instance.actions)
            PomeloScript.Instance.actions.Clear();
    }

}
