/*
 * Adds an empty destroy handler, so this component does nothing when destroyed.
 */
using UnityEngine;

public class InternetCheckerOnDestroy : MonoBehaviour
{
	void OnDestroy()
	{
	}
}
