/*
 * Lights the inbox notification when the player has a message id higher than the last one saved
 * with ES2. On first run there is no saved id, so the current highest id is stored and no icon is
 * shown.
 */
using System.Linq;
using UnityEngine;

public class InboxButton : MonoBehaviour
{

    public GameObject NotifIcon;
    const string inboxData = "GameData.txt?tag=InboxLastId&encrypt=true&encryptiontype=obfuscate&password=ES2_PASSWORD_PLACEHOLDER";
    ES2Settings s2Settings;
    void Awake()
    {
        // Created in Awake so that Start can use it.
        s2Settings = new ES2Settings(ES2Settings.SaveLocation.File);
    }
    void Start()
    {
        if (ES2.Exists(inboxData, s2Settings))
        {
            long last = ES2.Load<long>(inboxData, s2Settings);
            if (ValueUtility.Instance.GetPlayer != null && ValueUtility.Instance.GetPlayer.InboxMessages != null)
            {
                // An empty message list counts as id 0.
                if (ValueUtility.Instance.GetPlayer.InboxMessages.Select(t => t.MessageId).DefaultIfEmpty().Max() > last)
                {
                    if (NotifIcon != null)
                    {
                        NotifIcon.SetActive(true);
                        // The new highest id is saved only when an icon exists, so without
                        // NotifIcon the saved id never moves.
                        ES2.Save(ValueUtility.Instance.GetPlayer.InboxMessages.Max(t => t.MessageId), inboxData, s2Settings);
                    }
                }
            }
        }
        else
        {

            if (ValueUtility.Instance.GetPlayer != null && ValueUtility.Instance.GetPlayer.InboxMessages != null)
            {
                ES2.Save(ValueUtility.Instance.GetPlayer.InboxMessages.Select(t => t.MessageId).DefaultIfEmpty().Max(), inboxData, s2Settings);
            }
        }
    }
}
