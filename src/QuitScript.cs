using UnityEngine;

public class QuitScript : MonoBehaviour {
	
	// Update is called once per frame
	void Update () {
		// Escape is how the Android back key reaches Unity.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Quit the application
			Application.Quit();
		}
	}
}
