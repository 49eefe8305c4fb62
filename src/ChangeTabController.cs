/*
 * Switches between five tabs indexed by ButtonName values, and Start shows only the Battle tab.
 * SetDelay is a coroutine that shows every tab from the last clicked one to the new one and waits
 * half a second of real time. It then hides all of those tabs except the new one and records the
 * new one as last.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ChangeTabController : MonoBehaviour
{
    public List<GameObject> Tabs;
    ButtonName lastButtonName = ButtonName.Battle;

    IEnumerator SetDelay(ClickMessage message)
    {
        int nowClick = (int) message.ButtonClickedName;
        int lastClick = (int) lastButtonName;
        // Tabs must hold at least five entries, one for each index used here.
        for (int i = 0; i < 5; i++)
        {
            // Turns on the whole range between the two indices in either direction; for example,
            // last 0 and now 3 activate tabs 0 to 3 and hide tab 4.
            if (i <= nowClick && i >= lastClick || i >= nowClick && i <= lastClick)
            {
                Tabs[i].SetActive(true);
            }
            else if (i != nowClick)
            {
                Tabs[i].SetActive(false);
            }
        }

        // WaitForSecondsRealtime keeps the delay at half a second even when Time.timeScale
        // changes.
        yield return new WaitForSecondsRealtime(.5f);
        for (int i = 0; i < 5; i++)
        {
            // Hides the whole range except the new tab, including the old one: with last 0 and now
            // 3, tabs 0, 1 and 2 turn off.
            if (i < nowClick && i >= lastClick || i > nowClick && i <= lastClick)
            {
                Tabs[i].SetActive(false);
            }
        }
        // lastButtonName changes only after the wait, so a second SetDelay started within that
        // half second still uses the earlier tab as its start.
        lastButtonName = message.ButtonClickedName;

    }

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < 5; i++)
        {
            if (i == (int) ButtonName.Battle)
            {
                Tabs[i].SetActive(true);
            }
            else
            {
                Tabs[i].SetActive(false);
            }
        }
    }


}
