/*
 * PlayMaker action that plays a music clip through EazyTools' SoundManager and finishes in the
 * same frame. DoPlaySound first respects the player's music setting, then checks that clip holds
 * an AudioClip. It plays the clip with the chosen volume and loop flag and keeps the integer
 * PlayMusic returns in clipID, so the FSM can hold it in a variable.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory(ActionCategory.Audio)]
[Tooltip("Plays an Audio Clip at a position defined by a Game Object or Vector3. If a position is defined, it takes priority over the game object. This action doesn't require an Audio Source component, but offers less control than Audio actions.")]
public class PlayMusic : FsmStateAction
{
    public FsmOwnerDefault gameObject;

    public FsmVector3 position;

    [RequiredField]
    [ObjectType(typeof(AudioClip))]
    [Title("Audio Clip")]
    public FsmObject clip;

    /// <summary>
    /// Unlike the SFX action, music loops by default, and volume is limited to 0 to 1 by the
    /// inspector slider.
    /// </summary>
    public FsmInt clipID = 0;
    public FsmBool loop = true;

    [HasFloatSlider(0f, 1f)]
    public FsmFloat volume = 1f;

    public override void Reset()
    {
        gameObject = null;
        position = new FsmVector3 { UseVariable = true };
        clip = null;
        loop = true;
        volume = 1f;

        clipID = 0;
    }


    public override void OnEnter()
    {
        DoPlaySound();

        Finish();
    }

    void DoPlaySound()
    {
        // Music is skipped only when a Setting exists and Music is false. A null Setting falls
        // through and plays.
        if (ValueUtility.Instance.GetPlayer.Setting != null && ValueUtility.Instance.GetPlayer.Setting.Music == false)
            return;

        AudioClip aClip = clip.Value as AudioClip;
        // A clip that is missing or not an AudioClip logs a warning and leaves clipID unchanged.
        if (aClip == null)
        {
            LogWarning("Missing Audio Clip!");
            return;
        }

        // The action still finishes whether or not anything played.
        clipID.Value = EazyTools.SoundManager.SoundManager.PlayMusic(aClip, volume.Value, loop.Value, false);
    }
  
}
