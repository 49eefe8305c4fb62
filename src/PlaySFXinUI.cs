/*
 * PlayMaker action that plays a UI sound effect through EazyTools' SoundManager's PlayUISound and
 * finishes in the same frame. It honours the player's SFX setting except in the scene named
 * "scn_intro", where the sound always plays. It then checks that clip is an AudioClip and stores
 * the returned integer in clipID. There is no loop option: only the clip and volume are passed.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory(ActionCategory.Audio)]
[Tooltip("Plays an Audio Clip at a position defined by a Game Object or Vector3. If a position is defined, it takes priority over the game object. This action doesn't require an Audio Source component, but offers less control than Audio actions.")]
public class PlaySFXinUI : FsmStateAction
{
    public FsmOwnerDefault gameObject;

    public FsmVector3 position;

    [RequiredField]
    [ObjectType(typeof(AudioClip))]
    [Title("Audio Clip")]
    public FsmObject clip;

    public FsmInt clipID = 0;
    
    [HasFloatSlider(0f, 1f)]
    public FsmFloat volume = 1f;

    public override void Reset()
    {
        gameObject = null;
        position = new FsmVector3 { UseVariable = true };
        clip = null;
        clipID = 0;
        volume = 1f;
    }


    public override void OnEnter()
    {
        DoPlaySound();
        Finish();
    }

    void DoPlaySound()
    {
        // The scene check comes first, so in "scn_intro" the SFX setting is never read. Elsewhere,
        // only an existing Setting with SFX false mutes the sound.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "scn_intro" && ValueUtility.Instance.GetPlayer.Setting != null && ValueUtility.Instance.GetPlayer.Setting.SFX == false)
            return;

        AudioClip aClip = clip.Value as AudioClip;
        // A clip that is missing or not an AudioClip logs a warning and leaves clipID unchanged.
        if (aClip == null)
        {
            LogWarning("Missing Audio Clip!");
            return;
        }

        clipID.Value = EazyTools.SoundManager.SoundManager.PlayUISound(aClip, volume.Value);
    }
}
