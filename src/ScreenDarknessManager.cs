/*
 * Keeps the screen awake on arena, loading and intro scenes and restores the system sleep setting
 * on other scenes, checking each time the active scene changes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using System;

public class ScreenDarknessManager : MonoBehaviour {

	static ScreenDarknessManager instance = null;
	void Start () {
		// Only the first instance persists across loads, but each instance still subscribes to
		// scene changes and unsubscribes when it is destroyed.
		if(instance == null)
		{
			instance = this;
			DontDestroyOnLoad(this);
		}

		//در همه صفحاتی که بازیکن با بازی در گیر است ضد خواب وارد می شود
		Screen.sleepTimeout=SleepTimeout.NeverSleep;
		SceneManager.activeSceneChanged += SceneChange;
	}

	private void SceneChange(Scene previousScene, Scene newScene)
	{
		// Prefixes match without regard to case, so a scene named "arena_2" also keeps the screen
		// awake.
		if (newScene.name.StartsWith("Arena", StringComparison.OrdinalIgnoreCase) || newScene.name.StartsWith("scn_loading", StringComparison.OrdinalIgnoreCase) || newScene.name.StartsWith("scn_intro", StringComparison.OrdinalIgnoreCase))
		{
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}
		else
		{
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}
	}

	private void OnDestroy()
	{
		SceneManager.activeSceneChanged -= SceneChange;
	}
}
