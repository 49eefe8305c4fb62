/*
 * Rewrites the Text component's content for right-to-left display through RtlText.ToRtlText, once
 * shortly after Start and again whenever SetText is called.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]

public class PersianTextScript : MonoBehaviour
{
	public Text text;
	bool reorderedlines;
	Text txt;
	public bool hindoNumbers = true;

	void Awake()
	{
		txt = GetComponent<Text>();
	}

	// Use this for initialization
	void Start()
	{
		StartCoroutine(SetTextCoroutine());
	}

	IEnumerator SetTextCoroutine()
	{
		// ToRtlText wraps lines by the rect's current size, so conversion runs after a short wait
		// rather than inside Start.
		yield return new WaitForSeconds(0.01f);

		SetTextInternal(txt.text);
	}

	void SetTextInternal(string newText)
	{
		// Falls back to the public field when no Text was found.
		txt = txt ?? text;
		txt.text = newText;
		txt.text = RtlText.ToRtlText(txt);
	}

	public void SetText(string newText, bool delay = false)
	{
		if (!delay)
		{
			SetTextInternal(newText);
		}
		else
		{
			// With delay, the new text is converted after 0.01 s.
			txt.text = newText;
			StartCoroutine(SetTextCoroutine());
		}
	}
}
