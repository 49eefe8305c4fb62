/*
 * Exposes Application.Quit as a public method that callers or UI events can invoke.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using EazyTools.SoundManager;

public class QuitApplicationBehavior : MonoBehaviour
{
	public void Quit()
	{
		Application.Quit();
	}
}
