/*
 * Hooks an empty handler to CHTTPRequest.OnError for this component's lifetime and removes it on
 * destroy.
 */
using Newtonsoft.Json;
using SimpleJson;
using UnityEngine;

public class ErrorUIHandler : MonoBehaviour
{
	public void Start()
	{
		CHTTPRequest.OnError += OnHttpError;
	}

	private void OnDestroy()
	{
		CHTTPRequest.OnError -= OnHttpError;
	}

	private void OnHttpError(string error)
	{
	}
}
