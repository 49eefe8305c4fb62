/*
 * Chooses between a suggestion popup and an exit popup using a count saved to file through ES2,
 * and raises the count each time the suggestion is chosen.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using PlayMaker;
using System.IO;

public class CanShowSuggestionPopUp : FsmStateAction {
    [RequiredField]
    public FsmEvent onShowSuggestPopup;
    [RequiredField]
    public FsmEvent onShowExitPopup;
    public FsmInt ShowSuggestCount;

    public override void Reset() {
        onShowSuggestPopup = null;
        onShowExitPopup = null;
        ShowSuggestCount = 3;
    }

    public override void OnEnter() {
        var settings = new ES2Settings(ES2Settings.SaveLocation.File);
        // A missing save counts as zero, so with the default of 3 the suggestion shows on the
        // first three entries.
        int clickCount = 0;
        if (ES2.Exists(StaticValue.SuggestPopup, settings)) {
            clickCount = ES2.Load<int>(StaticValue.SuggestPopup, settings);
        }
        if (clickCount < ShowSuggestCount.Value) {
            ES2.Save(clickCount + 1, StaticValue.SuggestPopup, settings);
            Fsm.Event(onShowSuggestPopup);
        } else {
            Fsm.Event(onShowExitPopup);
        }
        Finish();
    }
}
