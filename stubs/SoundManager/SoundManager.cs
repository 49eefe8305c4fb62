// Stand-in for EazyTools' EazyTools.SoundManager.SoundManager: hands out audio ids and records plays; nothing sounds.
using System.Collections.Generic;
using UnityEngine;

namespace EazyTools.SoundManager
{
    public static class SoundManager
    {
        public static Dictionary<int, Audio> musicAudio = new Dictionary<int, Audio>();
        public static Dictionary<int, Audio> soundsAudio = new Dictionary<int, Audio>();
        public static Dictionary<int, Audio> UISoundsAudio = new Dictionary<int, Audio>();

        /// <summary>Every audio started, in order (for tests).</summary>
        public static List<Audio> Played = new List<Audio>();

        static int nextId;

        public static int PlayMusic(AudioClip clip, float volume, bool loop, bool persist)
        {
            return Start(musicAudio, new Audio(Audio.AudioType.Music, clip, volume, loop, persist));
        }

        public static int PlaySound(AudioClip clip, float volume, bool loop)
        {
            return Start(soundsAudio, new Audio(Audio.AudioType.Sound, clip, volume, loop, false));
        }

        public static int PlayUISound(AudioClip clip, float volume)
        {
            return Start(UISoundsAudio, new Audio(Audio.AudioType.UISound, clip, volume, false, false));
        }

        public static Audio GetAudio(int audioID)
        {
            Audio a;
            if (musicAudio.TryGetValue(audioID, out a) || soundsAudio.TryGetValue(audioID, out a) || UISoundsAudio.TryGetValue(audioID, out a))
                return a;
            return null;
        }

        /// <summary>
        /// Every kind of audio draws its id from the same counter, which starts at 0, so each id
        /// exists in just one of the three dictionaries; nothing here ever removes an entry.
        /// </summary>
        static int Start(Dictionary<int, Audio> list, Audio audio)
        {
            audio.audioID = nextId++;
            list[audio.audioID] = audio;
            audio.Play();
            return audio.audioID;
        }
    }
}
