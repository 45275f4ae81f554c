/*
 * Turns controller input into discrete menu navigation events sent with SendMessage to components
 * on the same GameObject. Update reads sticks and digital directions from ControllerInputMapper,
 * rate-limits directional events by repeatDelay in real time, and calls Left, Right, Up or Down by
 * name; each of those restamps lastInput. Confirm and cancel are not rate-limited.
 */
using UnityEngine;

public class GamepadInput : MonoBehaviour 
{
		public const string horizontalAxis = "Horizontal";
		public const string verticalAxis = "Vertical";

		public const string confirmButton = "Confirm";
		public const string cancelButton = "Cancel";
		public const string startButton = "Start";
		public const string restartButton = "Restart";
		public const float axisThreshold = 0.5f;

		private float lastInput;
		private float prev_h = 0, prev_v = 0, prev_lv = 0;
		private float repeatDelay = 0.2f; //the delay between two inputs if the player holds a direction
		
		// Use this for initialization
		void Start () 
		{
			// Restamps lastInput so the first directional event waits repeatDelay after the
			// component starts or is enabled.
			OnEnable();
		}
		
		// Update is called once per frame
		void Update () 
		{
			float gp_h = ControllerInputMapper.GetLHorizontal();
			float gp_v = ControllerInputMapper.GetRVertical();
			float gp_lv = ControllerInputMapper.GetLVertical();
			
			bool gp_right = ControllerInputMapper.GetRight();
			bool gp_left  = ControllerInputMapper.GetLeft();
			bool gp_up    = ControllerInputMapper.GetUp();
			bool gp_down  = ControllerInputMapper.GetDown();
			
			bool gp_confirm = ControllerInputMapper.GetConfirmButtonDown();
			bool gp_cancel  = ControllerInputMapper.GetCancelButtonDown();
			
			// Real time keeps the delay working when timeScale is 0.
			if (Time.realtimeSinceStartup - lastInput > repeatDelay)
			{
				// A stick fires only while past the threshold and moving further out than last
				// frame, e.g. 0.3 then 0.6 fires but holding 0.6 does not; a held digital
				// direction repeats every repeatDelay.
				if (gp_h > axisThreshold && gp_h > prev_h || gp_right) {
					Invoke("Right", 0);
				} else if (gp_h < -axisThreshold && gp_h < prev_h || gp_left) {
					Invoke("Left", 0);
				}
				
				// Vertical accepts either the right or the left stick.
				if (gp_v > axisThreshold && gp_v > prev_v || gp_lv > axisThreshold && gp_lv > prev_lv || gp_up) {
					Invoke("Up", 0);
				} else if (gp_v < -axisThreshold && gp_v < prev_v || gp_lv < -axisThreshold && gp_lv < prev_lv || gp_down) {
					Invoke("Down", 0);
				}
			}
			
			if (gp_confirm) {
				// The button names double as method names, so Invoke calls Confirm or Cancel.
				Invoke(confirmButton, 0);
			}
			
			if (gp_cancel) {
				Invoke(cancelButton, 0);
			}
				
			prev_h = gp_h;
			prev_v = gp_v;
			prev_lv= gp_lv;
		}
		
		void OnEnable() 
		{
			lastInput = Time.realtimeSinceStartup;
		}

		/// <summary>
		/// Left and Down also send OnPrevious, while Right and Up send OnNext.
		/// </summary>
		void Left()
		{
			lastInput = Time.realtimeSinceStartup;
			SendMessage("OnLeft", SendMessageOptions.DontRequireReceiver);
			SendMessage("OnPrevious", SendMessageOptions.DontRequireReceiver);
		}
		
		void Right()
		{
			lastInput = Time.realtimeSinceStartup;
			SendMessage("OnRight", SendMessageOptions.DontRequireReceiver);
			SendMessage("OnNext", SendMessageOptions.DontRequireReceiver);
		}
		
		void Down()
		{
			lastInput = Time.realtimeSinceStartup;
			SendMessage("OnDown", SendMessageOptions.DontRequireReceiver);
			SendMessage("OnPrevious", SendMessageOptions.DontRequireReceiver);
		}
		
		void Up()
		{
			lastInput = Time.realtimeSinceStartup;
			SendMessage("OnUp", SendMessageOptions.DontRequireReceiver);
			SendMessage("OnNext", SendMessageOptions.DontRequireReceiver);
		}
		
		void Confirm()
		{
			SendMessage("OnConfirm", SendMessageOptions.DontRequireReceiver);
		}
		
		void Cancel()
		{
			Debug.Log(cancelButton);
			SendMessage("OnCancel", SendMessageOptions.DontRequireReceiver);
		}
}
