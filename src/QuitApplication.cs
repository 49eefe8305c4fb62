/*
 * Calls ScheduleLocalPushes, which logs any error raised while reading the player's win count,
 * then quits the application one second later.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using EazyTools.SoundManager;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class QuitApplication : MonoBehaviour
{
	public void Start()
	{
		ScheduleLocalPushes();
		StartCoroutine(QuitAfterDelay());
	}

	void ScheduleLocalPushes()
	{
		try
		{

			if (ValueUtility.Instance.GetPlayer.Wins < 5)
			{
			}
		}
		catch (Exception e)
		{
			Debug.LogError("ScheduleLocalPushes" + e.Message + e.StackTrace ?? string.Empty);
		}
	}

	IEnumerator QuitAfterDelay()
	{
		// The one-second wait keeps the quit out of Start.
		yield return new WaitForSeconds(1);
		Application.Quit();
	}
}
