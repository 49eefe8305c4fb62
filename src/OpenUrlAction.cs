/*
 * On entering the state, opens the configured URL with Application.OpenURL and skips a null or
 * empty value.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class OpenUrlAction : FsmStateAction
{
    public FsmString url;

    public override void OnEnter() {
        if (url != null && !string.IsNullOrEmpty (url.Value))
            Application.OpenURL (url.Value);
    }

    public override void Reset()
    {
        url = null;
    }
}
