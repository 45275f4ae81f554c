/*
 * Caps the frame rate when enabled and can show a smoothed frame time and FPS readout in the
 * top-left corner.
 */
using UnityEngine;

public class FramesPerSecondManager : MonoBehaviour 
{
	public bool limitFPS = true;
	public int targetFPS = 60;
	public bool debugFPS;
	public Color debugTextColor;

	private float smoothedDeltaTime = 0.0f;

	void OnEnable()
	{
		if (limitFPS == true)
		{
			Application.targetFrameRate = targetFPS;
		}
	}

	void Update()
	{
		// An exponential moving average: with 0.02 stored and a 0.03 s frame, the value becomes
		// 0.02 + 0.001 = 0.021.
		smoothedDeltaTime += (Time.deltaTime - smoothedDeltaTime) * 0.1f;
	}

	void OnGUI()
	{
		if (debugFPS == true)
		{
			int w = Screen.width;
			int h = Screen.height;

			GUIStyle style = new GUIStyle();

			// Integer math makes the height 2% of the screen: 1080 px gives 2160 / 100 = 21 px,
			// matching the font size.
			Rect rect = new Rect(0, 0, w, h * 2 / 100);
			style.alignment = TextAnchor.UpperLeft;

			style.fontSize 		 = (h * 2) / 100;
			style.normal.textColor = debugTextColor;

			float msec = smoothedDeltaTime * 1000.0f;
			float fps = 1.0f / smoothedDeltaTime;
			string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);

			GUI.Label(rect, text, style);
		}
	}
}
