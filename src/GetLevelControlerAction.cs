using UnityEngine;
using HutongGames.PlayMaker;

public class GetLevelControlerAction : FsmStateAction
{
    public FsmObject storeComponent;
    public override void Reset()
    {
        storeComponent = null;
    }

    /// <summary>
    /// The stored value is null when the main camera has no CharactersObjects component.
    /// </summary>
    public override void OnEnter()
    {
        CharactersObjects tempComponent = Camera.main.GetComponent<CharactersObjects>();
        storeComponent.Value = tempComponent;
        Finish();
    }
}
