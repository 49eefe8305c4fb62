/*
 * PlayMaker action that writes the active scene's name into SceneName and turns it into an arena
 * index in ArenaNumber, then finishes in the same frame. The names "Arena0" to "Arena6" map to 0
 * to 6, and any other name maps to -1, so later states can branch on a plain integer.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory(ActionCategory.Logic)]
[Tooltip("Get the name of current scene.")]
public class GetActiveSceneName : FsmStateAction
{
    public override void Reset()
    {
        // Reset restores the -1 "no arena" value and an empty name, which match the field
        // initializers.
        ArenaNumber.Value = -1;
        SceneName.Value = string.Empty;
    }

    public override void OnEnter()
    {
        // The name is read fresh on every entry, so the action follows scene loads.
        SceneName.Value = SceneManager.GetActiveScene().name;

        //arena
        switch (SceneName.Value)
        {
            case "Arena0":
                ArenaNumber.Value = 0;
                break;
            case "Arena1":
                ArenaNumber.Value = 1;
                break;
            case "Arena2":
                ArenaNumber.Value = 2;
                break;
            case "Arena3":
                ArenaNumber.Value = 3;
                break;
            case "Arena4":
                ArenaNumber.Value = 4;
                break;
            case "Arena5":
                ArenaNumber.Value = 5;
                break;
            case "Arena6":
                ArenaNumber.Value = 6;
                break;
            // Matching is exact and case-sensitive: "Arena7", "arena0" and a menu scene all give
            // -1.
            default:
                ArenaNumber.Value = -1;
                break;
        }

        Finish();
    }

    /// <summary>
    /// Both fields are outputs: ReadOnly shows them in the inspector but doesn't let them be edited
    /// as inputs.
    /// </summary>
    [ReadOnly]
    public FsmInt ArenaNumber = -1;

    [ReadOnly]
    public FsmString SceneName = string.Empty;
}
