/*
 * When editing ends, replaces the input field's text with its ToPersian conversion, passing the
 * hindoNumbers option.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(InputField))]

public class PersianInputScript : MonoBehaviour
{
	InputField txt;
	public bool hindoNumbers = true;
	string lastConvertedText = string.Empty;

	/// <summary>
	/// Compares against the last converted output, so text left unchanged since conversion is not
	/// converted twice.
	/// </summary>
	bool IsTextDirty { get { return !lastConvertedText.Equals(txt.text); } }

	void Start()
	{
		txt = GetComponent<InputField>();
		if (txt != null)
		{
			txt.onEndEdit.AddListener((string msg) =>
			{
				if (IsTextDirty)
				{
					txt.text = StringExtensions.ToPersian(msg, hindoNumbers);
					lastConvertedText = txt.text;
				}
			});
		}
	}
}
