/*
 * Groups audio clips for idle, movement, attacks and shield actions together with the AudioSource
 * that RequireComponent guarantees on this GameObject.
 */
using UnityEngine;

[RequireComponent (typeof(AudioSource))]
public class SFXClips : MonoBehaviour
{
    public AudioClip animation;
    public AudioClip place;

    public AudioClip idle;
    public AudioClip run;
    public AudioClip walk;
    public AudioClip attack;
    [Tooltip("Alternate Attack clip")]
    public AudioClip attack1;
    [Tooltip("Alternate Attack clip")]
    public AudioClip attack2;
    public AudioClip attack_ground;
    public AudioClip attack_air_far;
    public AudioClip attack_air_close;

    //Shield Sfxs
    public AudioClip Shield_Drop;
    public AudioClip Shield_attack;
    public AudioClip Shield_walk;
    public AudioClip Shield_run;

    public AudioSource AudioSource { get; private set; }

    public void Start()
    {
        // The AudioSource property is null until Start runs, so code that reads it earlier, such
        // as in another Awake, gets null.
        AudioSource = GetComponent<AudioSource>();
    }
}
