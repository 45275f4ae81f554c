/*
 * Reads the connected joystick names once in Awake and draws each one as a GUI label every frame.
 */
using UnityEngine;

public class ControllerDebug : MonoBehaviour
{
    public string[] controllerNames;
	// Use this for initialization
	void Awake ()
    {
        controllerNames = Input.GetJoystickNames();
	}

    void Update()
    {
        
    }

    void OnGUI()
    {
        foreach (string s in controllerNames)
        {
            GUILayout.Label(s);
        }
    }
}
