/*
 * Plays, stops, pauses and resumes one music clip through SoundManager, but only while the
 * player's settings allow music. MusicID holds the handle returned by PlayMusic, and -1 means
 * nothing is held.
 */
using UnityEngine;
using EazyTools.SoundManager;

public class BackgroundMusic : MonoBehaviour
{
	public AudioClip Music;
	int MusicID = -1;

	public void StartPlay()
	{
		if (Music != null && ValueUtility.Instance.GetPlayer.Setting != null)
			if (ValueUtility.Instance.GetPlayer.Setting.Music)
			{
				// Replays the clip under the held handle if there is one; otherwise it starts the
				// clip anew and keeps the returned ID.
				if (MusicID > -1 && SoundManager.musicAudio.Count > 0)
				{
					SoundManager.GetAudio(MusicID).Play();
				}
				else
					MusicID = SoundManager.PlayMusic(Music, 0.6f, true, false);
			}
	}

	public void StopPlay()
	{
		if (MusicID > -1 && SoundManager.musicAudio.Count > 0)
		{
			SoundManager.GetAudio(MusicID).Stop();
			// Reset to -1 so the next StartPlay starts the clip anew instead of replaying the
			// stopped one.
			MusicID = -1;
		}
	}

	public void PausePlay()
	{
		// Any exception raised while pausing is swallowed.
		try
		{
			if (MusicID > -1 && SoundManager.musicAudio.Count > 0)
				SoundManager.GetAudio(MusicID).Pause();
		}
		catch
		{

		}
	}

	public void ResumePlay()
	{
		if (MusicID > -1 && SoundManager.musicAudio.Count > 0 && ValueUtility.Instance.GetPlayer.Setting != null)
			if (ValueUtility.Instance.GetPlayer.Setting.Music)
				SoundManager.GetAudio(MusicID).Resume();
	}
}
