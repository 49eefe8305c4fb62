// Stand-in for EazyTools' EazyTools.SoundManager.Audio: state only, no sound.
using UnityEngine;

namespace EazyTools.SoundManager
{
    public class Audio
    {
        public enum AudioType { Music, Sound, UISound }

        public int audioID { get; internal set; }
        public AudioType audioType { get; private set; }
        public AudioClip clip { get; private set; }
        public float volume { get; set; }
        public bool loop { get; set; }
        public bool persist { get; set; }
        public bool playing { get; private set; }
        public bool paused { get; private set; }

        public Audio(AudioType audioType, AudioClip clip, float volume, bool loop, bool persist)
        {
            this.audioType = audioType;
            this.clip = clip;
            this.volume = volume;
            this.loop = loop;
            this.persist = persist;
        }

        /// <summary>
        /// Play only sets the flags and adds this Audio to the stub's Played list; the library
        /// plays the clip through a Unity AudioSource, and nothing sounds here.
        /// </summary>
        public void Play()
        {
            playing = true;
            paused = false;
            SoundManager.Played.Add(this);
        }

        public void Stop() { playing = false; paused = false; }

        public void Pause() { if (playing) { playing = false; paused = true; } }

        public void Resume() { if (paused) { playing = true; paused = false; } }
    }
}
