/*
 * Pauses and resumes every component on this GameObject that implements IPause. The list is
 * gathered once in Start, so components added later are left out.
 */
using Assets.Scripts.Utilities;
using System.Collections.Generic;
using UnityEngine;

public class PauseComponent : MonoBehaviour
{
	public bool IsPaused { get; private set; }

	List<Component> componentPauseList = new List<Component>();

	void Start()
	{
		Component[] ComponentList = GetComponents<Component>();
		foreach (Component item in ComponentList)
		{
			if (typeof(IPause).IsAssignableFrom(item.GetType()))
			{
				componentPauseList.Add(item);
			}
		}
	}

	public virtual void PauseObject()
	{
		if (!IsPaused)
		{
			IsPaused = true;
		}
		// Pause is forwarded on every call, even when the object is already paused.
		foreach (IPause item in componentPauseList)
		{
			item.Pause();
		}
	}
	public virtual void ResumeObject()
	{
		if (IsPaused)
		{
			IsPaused = false;
		}
		foreach (IPause item in componentPauseList)
		{
			item.Resume();
		}
	}

}
