/*
 * Shows a smoothed frame time and frame rate in a strip along the bottom of the screen.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour {

	private float deltaTime = 0.0f;

    public FPSDisplay() {}

	void Update() {
		// Exponential moving average moving 10% toward the latest frame; for example, an average
		// of 0.020 and a 0.030 frame give 0.021.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
	}

	void OnGUI() {
		int w = Screen.width, h = Screen.height;

		GUIStyle style = new GUIStyle();

		// Strip height is 4% of the screen using integer math, so a height of 1080 gives 43.
		Rect rect = new Rect(0, h - h * 4 / 100, w, h * 4 / 100);
		style.alignment = TextAnchor.LowerLeft;
		style.fontSize = h * 4 / 100;
		style.normal.textColor = new Color(0, 0f, 0.5f, 1.0f);
		float msec = deltaTime * 1000.0f;
		float fps = 1.0f / deltaTime;
		string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
		GUI.Label(rect, text, style);
	}
}
