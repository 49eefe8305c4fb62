/*
 * Once on start, plays a named FSM event on Target if gift coins are pending, then clears the
 * pending count.
 */
using System.Linq;
using UnityEngine;

public class ShowCoinsController : MonoBehaviour
{
    public GameObject Target;
    public string EventName;

    public string FsmName;

    void Start()
    {
        if (PomeloScript.Instance.GiftCoinCount > 0)
        {
            var fsm = Target.GetComponents<PlayMakerFSM>().FirstOrDefault(t => t.FsmName == FsmName);
            if (fsm != null)
            {
                fsm.SendEvent(EventName);
            }
        }

        // Cleared even when no FSM matched, so the event can never fire later for the same coins.
        PomeloScript.Instance.GiftCoinCount = 0;
    }
}
