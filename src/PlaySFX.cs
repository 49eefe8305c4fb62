/*
 * PlayMaker action that plays a sound effect through EazyTools' SoundManager and finishes in the
 * same frame. DoPlaySound returns silently if the player's settings exist with SFX off. It then
 * warns and returns if clip isn't an AudioClip. Otherwise it calls PlaySound with volume and loop
 * and stores the returned integer in clipID.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory(ActionCategory.Audio)]
[Tooltip("Plays an Audio Clip at a position defined by a Game Object or Vector3. If a position is defined, it takes priority over the game object. This action doesn't require an Audio Source component, but offers less control than Audio actions.")]
public class PlaySFX : FsmStateAction
{
    public FsmOwnerDefault gameObject;

    public FsmVector3 position;

    [RequiredField]
    [ObjectType(typeof(AudioClip))]
    [Title("Audio Clip")]
    public FsmObject clip;

    public FsmInt clipID = 0;
    /// <summary>
    /// Sound effects don't loop unless this is set, and Reset restores false.
    /// </summary>
    public FsmBool loop = false;

    [HasFloatSlider(0f, 1f)]
    public FsmFloat volume = 1f;

    public override void Reset()
    {
        gameObject = null;
        position = new FsmVector3 { UseVariable = true };
        clip = null;
        clipID = 0;
        volume = 1f;
        loop = false;
    }


    public override void OnEnter()
    {
        DoPlaySound();
        Finish();
    }

    void DoPlaySound()
    {
        // Only an existing Setting with SFX false mutes the sound. A null Setting still lets it
        // play.
        if (ValueUtility.Instance.GetPlayer.Setting != null && ValueUtility.Instance.GetPlayer.Setting.SFX == false)
            return;

        AudioClip aClip = clip.Value as AudioClip;
        // Because this path returns, clipID keeps whatever value it held before.
        if (aClip == null)
        {
            LogWarning("Missing Audio Clip!");
            return;
        }

        // Passing loop true makes this a repeating effect.
        clipID.Value = EazyTools.SoundManager.SoundManager.PlaySound(aClip, volume.Value, loop.Value);
    }
}
