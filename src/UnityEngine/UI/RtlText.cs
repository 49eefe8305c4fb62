/*
 * A Text subclass whose text getter returns the content rebuilt line by line, following the
 * generator's wrapping, and then passed through ToPersian; the setter stores the raw text. The
 * static ToRtlText works on any Text component.
 */
namespace UnityEngine.UI {
	using System.Collections.Generic;

	[AddComponentMenu("UI/RtlText")]
	public class RtlText : Text {
		const char LineEnding = '\n';

		public string BaseText { get { return base.text; } }

		public override string text {
			get { return ToRtlText(this, BaseText); }
			set { base.text = value; }
		}

		public static string ToRtlText(Text txt, string baseText = null) {
			baseText = baseText ?? txt.text;
			// Populate lays the text out at the rect's size, which gives startCharIdx for each
			// wrapped line.
			txt.cachedTextGenerator.Populate(baseText, txt.GetGenerationSettings(txt.rectTransform.rect.size));
			var lines = txt.cachedTextGenerator.lines as List<UILineInfo>;
			if (lines == null)
			{
				return null;
			}
			var result = string.Empty;
			for (int i = 0; i < lines.Count; i++) {
				if (i < lines.Count - 1) {
					var startIndex = lines[i].startCharIdx;
					// Each line but the last runs up to the next line's start, and a newline is
					// added unless one is already there. For example, "abcdef" wrapped as "abc"
					// and "def" becomes "abc\ndef".
					var length = lines[i + 1].startCharIdx - lines[i].startCharIdx;
					result += baseText.Substring(startIndex, length);
					if (result.Length > 0 && result[result.Length - 1] != '\n' && result[result.Length - 1] != '\r')
						result += LineEnding;
				} else {
					result += baseText.Substring(lines[i].startCharIdx);
				}
			}

			return result.ToPersian(false);

		}
	}
}
