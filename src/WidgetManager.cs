using UnityEngine;

/// <summary>
/// Keeps the LocalizeWidget enabled only while its object is active in the hierarchy.
/// </summary>
public class WidgetManager : MonoBehaviour 
{
	public LocalizeWidget lw;

	// Update is called once per frame
	void Update() 
	{
		if(lw != null)
		{
			if (!lw.gameObject.activeInHierarchy && lw.enabled)
			{
				lw.enabled = false;
			}

			if(lw.gameObject.activeInHierarchy && !lw.enabled)
			{
				lw.enabled = true;
			}
		}else
		{
			// Searches the scene by name on every frame until the widget is found active.
			GameObject text = GameObject.Find("ControlsInstructionText");
			if (text != null) lw = text.GetComponent<LocalizeWidget>();
		}
	}
}
