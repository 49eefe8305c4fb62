/*
 * Keeps only the arena panels near the current scroll position active and turns the others off,
 * wrapping at both ends of the list. Start converts the player's arena level into a horizontal
 * normalized position, activates the panels around it, rebuilds the canvas and then scrolls there.
 * ChangeArenaActivate maps a normalized position to an index and toggles panels. lastArenaIndex is
 * shared state between calls, so repeated calls for the same index do nothing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ArenaInfoScrollController : MonoBehaviour
{
    public List<GameObject> Arenas;
    int lastArenaIndex = -1;
    void Start()
    {
        var level = ValueUtility.Instance.GetPlayer.ArenaLevel;
        // Needs at least two arenas for a finite value. Example: five arenas and level 2 give 2 /
        // 4 = 0.5.
        float position = (float)level / (Arenas.Count - 1);
        #pragma warning disable 618
        // Need For click work
        ChangeArenaActivate(new Vector2(position, 0));
        // The panels are switched on before the canvas rebuild, so the content layout includes
        // them before the scroll position is applied.
        Canvas.ForceUpdateCanvases();
        GetComponent<ScrollRect>().normalizedPosition = new Vector2(position, 0);
        #pragma warning restore 618
    }
    public void ChangeArenaActivate(Vector2 pos)
    {
        var x = pos.x;
        var Count = (Arenas.Count - 1);
        // Example: five arenas give Count 4, so x = 0.6 gives 2.4, which truncates to index 2. A
        // negative overscroll of -0.1 gives -0.4, which truncates to 0.
        float tempPos = x * Count;
        int currentPos = Mathf.Clamp((int)tempPos, 0, Count);
        // With four or fewer arenas, no panel is ever toggled, and all of them keep their scene
        // state.
        if (Count <= 3 || currentPos == lastArenaIndex)
        {
            return;
        }
        else
        {
            // At either end, the opposite end of the list is kept active in place of the missing
            // neighbour.
            if (currentPos==0)
            {
                Arenas.ElementAt(0).SetActive(true);
                Arenas.ElementAt(1).SetActive(true);
                Arenas.ElementAt(Count).SetActive(true);
            }
            else if (currentPos==Count)
            {
                Arenas.ElementAt(Count-1).SetActive(true);
                Arenas.ElementAt(Count).SetActive(true);
                Arenas.ElementAt(0).SetActive(true);
            }
            else
            {
                Arenas.ElementAt(currentPos - 1).SetActive(true);
                Arenas.ElementAt(currentPos).SetActive(true);
                Arenas.ElementAt(currentPos + 1).SetActive(true);
            }
            // Deactivates every index outside the three kept ones, and uses the same case split as
            // the activation above.
            for (int i = 0; i <= Count; i++)
            {
                if (currentPos==0)
                {
                    if (i != currentPos && i != (currentPos + 1) && i != Count)
                    {
                        Arenas.ElementAt(i).SetActive(false);
                    }
                }
                else if (currentPos == Count)
                {
                    if (i != currentPos && i != 0 && i != (currentPos -1))
                    {
                        Arenas.ElementAt(i).SetActive(false);
                    }
                }
                else if (i != currentPos && i!=(currentPos+1) && i!= (currentPos -1))
                {
                    Arenas.ElementAt(i).SetActive(false);
                }
            }
            lastArenaIndex = currentPos;
        }
        
    }
    
}
