/*
 * Passes admin settings to the static callBack. It sends the saved AdminID from PlayerPrefs when
 * there is one; otherwise it sends key=value pairs read from AdminSetting.txt in StreamingAssets.
 * callBack must be assigned before Start runs, or Invoke throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class GetStreamingAdmin : MonoBehaviour
{
	public static Action<Dictionary<string, string>> callBack;

	private IEnumerator Start()
	{
		Dictionary<string, string> adminSettings = new Dictionary<string, string>();
		string savedAdminId = PlayerPrefs.GetString("AdminID", null);
		if (!string.IsNullOrEmpty(savedAdminId))
		{
			adminSettings.Add("AdminID", savedAdminId);
			callBack.Invoke(adminSettings);
		}
		else
		{
			string path = Path.Combine(Application.streamingAssetsPath, "AdminSetting.txt");
			WWW www = new WWW(path);
			yield return www;
			if (string.IsNullOrEmpty(www.error))
			{
				string result = www.text;
				// Splits on the platform's newline and skips lines that don't have exactly one
				// '='. A repeated key throws from Dictionary.Add.
				string[] lines = result.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
				foreach (string line in lines)
				{
					string[] pair = line.Split('=');
					if (pair.Length != 2)
						continue;
					adminSettings.Add(pair[0].Trim(), pair[1].Trim());
				}
			}

			// Still invoked when the file can't be read, in that case with an empty dictionary.
			callBack.Invoke(adminSettings);
			yield return new WaitForSeconds(1f);
			Destroy(this);
		}
	}
}
