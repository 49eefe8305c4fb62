/*
 * Fills a fixed set of inbox slots with the player's messages once game data is loaded. Start
 * gathers the slot controllers, inactive ones included. Update waits for ValueUtility.Loaded and
 * calls SetDetail a single time. Slots left without a message are hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class InboxMessagePanelController : ObjectController<List<InboxMessagModel>>
{

    public List<InboxItemController> InboxItems;
    public Text EmptyMessage;
	// Use this for initialization
	void Start () {
	    InboxItems = GetComponentsInChildren<InboxItemController>(true).ToList();
	}

    private bool Set = false;
	// Update is called once per frame
	void Update ()
	{
	    if (!Set)
	    {
	        if (ValueUtility.Instance.Loaded)
	        {
                Set = true;
                SetDetail();
            }
	    }
	}

    public override List<InboxMessagModel> Model { get; set; }

    public override void SetDetail()
    {
        int counter = 0;
        if (ValueUtility.Instance.GetPlayer.InboxMessages != null)
        {
            if (EmptyMessage != null)
            {
                EmptyMessage.gameObject.SetActive(false);
            }
            foreach (var message in ValueUtility.Instance.GetPlayer.InboxMessages)
            {
                
                try
                {
                    // Extra messages are dropped: with 5 slots and 7 messages, only the first 5
                    // show.
                    if (counter+1 > InboxItems.Count)
                    {
                        break;
                    }
                    var item = InboxItems.ElementAt(counter);
                    item.Model = message;
                    item.SetDetail();
                    // Advances only on success, so after a failing message the next one reuses
                    // that slot.
                    counter++;
                }
                catch (Exception e)
                {
                    Debug.LogError("Error Message Is : " + e.Message + " In " + gameObject.name + " Stack Is : " + e.StackTrace);
                }
            }
        }
        else
        {
            if (EmptyMessage != null)
            {
                EmptyMessage.gameObject.SetActive(true);
            }
        }
        // E.g. 3 messages in 5 slots hides slots 3 and 4; an empty list hides all slots and keeps
        // EmptyMessage hidden.
        for (int i = counter; i < InboxItems.Count; i++)
        {
            InboxItems.ElementAt(i).gameObject.SetActive(false);
        }
    }
}
