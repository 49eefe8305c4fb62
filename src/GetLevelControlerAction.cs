/*
 * Puts the main camera's CharactersObjects component into an FsmObject variable and finishes at
 * once.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class GetLevelControlerAction : FsmStateAction
{
    public FsmObject storeComponent;
    public override void Reset()
    {
        storeComponent = null;
    }

    public override void OnEnter()
    {
        storeComponent.Value = Camera.main.GetComponent<CharactersObjects>();
        Finish();
    }
}
