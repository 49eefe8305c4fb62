/*
 * Fires NullOrEmpty or NotNull depending on whether Str is null or empty.
 */
using HutongGames.PlayMaker;
using UnityEngine;




public class IsEmptyOrNull : FsmStateAction
{
    public FsmString Str;
    public FsmEvent NullOrEmpty;
    public FsmEvent NotNull;

    public override void OnEnter()
    {
        // A string of only spaces is neither null nor empty, so it takes NotNull.
        if (string.IsNullOrEmpty(Str.Value))
        {
            Fsm.Event(NullOrEmpty);
        }
        else
        {
            Fsm.Event(NotNull);
        }
    }
}
