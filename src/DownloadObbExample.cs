/*
 * Holds startup until the main OBB file exists, then loads the next scene. OnGUI looks up the
 * storage path and main path, and shows a full-screen fetch button when the file is missing. The
 * loadLevel coroutine polls for it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DownloadObbExample : MonoBehaviour {

	private string expPath;

	private string nextScene = "splashscreen";

	public Texture2D buttonIMG;

	private bool sceneLoadStarted = false;

	private bool alreadyLogged = false;

	public GUISkin skin;

	string mainPath;
	
	void Start () {
		// In the Windows editor the OBB check is skipped and the named scene loads directly.
		if(Application.platform == RuntimePlatform.WindowsEditor){
		Application.LoadLevel(nextScene);
		}
	}
	
	void Update () {
		// Only OnGUI sets these paths, so any key works only once storage is found and the main
		// file is missing; each press starts another fetch and coroutine.
		if (mainPath == null && expPath != null && Input.anyKeyDown) 
		{
			GooglePlayDownloader.FetchOBB();
			StartCoroutine(loadLevel());
		}
	}
	
	void OnGUI ()
	{
		if (!GooglePlayDownloader.RunningOnAndroid())
		{
			GUI.Label (new Rect (10, 10, Screen.width-10, 20), "Use GooglePlayDownloader only on Android device!");
			return;
		}
		
		expPath = GooglePlayDownloader.GetExpansionFilePath ();
		
		if (expPath == null)
		{
			GUI.Label (new Rect (10, 10, Screen.width-10, 20), "Storage is not available!");
		}
		else
		{
			mainPath = GooglePlayDownloader.GetMainOBBPath (expPath);
			string patchPath = GooglePlayDownloader.GetPatchOBBPath (expPath);

			
			// The main path is checked only on the first frame that finds storage.
			if (alreadyLogged == false)
			{
				alreadyLogged = true;
				Debug.Log("expPath = " + expPath);
				
				Debug.Log("Main = " + mainPath);
				if (mainPath != null)
					Debug.Log("Main = " + mainPath.Substring(expPath.Length));
				
				if (mainPath != null)
				{
					Application.LoadLevel(Application.loadedLevel + 1);
				}
			}
			
		

			
			if (mainPath == null)
			{
				if(GUI.Button(new Rect(0, 0, Screen.width, Screen.height), buttonIMG, skin.button))
				{
					GooglePlayDownloader.FetchOBB ();
					StartCoroutine(loadLevel());

				}
			}
		}
	}
	
	protected IEnumerator loadLevel()
	{
		string fetchedMainPath = null;
		while (fetchedMainPath == null) 
		{
			yield return new WaitForSeconds(0.5f);
			fetchedMainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
		}
		// Repeated presses can leave several coroutines polling; only the first to finish loads
		// the scene.
		if (sceneLoadStarted == false)
		{
			sceneLoadStarted = true;
			Application.LoadLevel(Application.loadedLevel + 1);
		}
	}
}
