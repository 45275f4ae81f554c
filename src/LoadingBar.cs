using UnityEngine;
using System.Collections;


/// <summary>
/// Spins an icon while loading the next build-index scene additively. It activates that scene once
/// it is ready, then destroys itself.
/// </summary>
public class LoadingBar : MonoBehaviour
{
    public GameObject iconObject;//in Unity, you give this the dummyImage GameObject
    public float delay = 1.0f;//seconds to delay the loading (so we can see the animation)
    public float rotationSpeed = 60;

    private AsyncOperation loadOperation; //used to hold the level data/hold the referenced level, allows us to access/activate it
    private bool canActivate;//level activate? yes/no
    private bool activated; //did we activate our level ?yes/no

    void Start()
    {
        // Loading starts delay seconds after Start so the spinning icon is seen.
        Invoke("LoadLevel", delay);//delay loading the level by delay seconds.
    }

    public void LoadLevel()
    {
        Debug.Log("Initiating loading...");
        StartCoroutine("Load");//starts Load function in the background
    }

    IEnumerator Load()
    {
        Debug.Log("Load Called");
        loadOperation = Application.LoadLevelAdditiveAsync(Application.loadedLevel + 1); //loads next level
        // While activation is held back, Unity keeps progress at 0.9 and never reaches 1.
        loadOperation.allowSceneActivation = false;//load but dont show it!
        //you can access loading progress, loadOperation.progress, and do other cool stuffs...

        yield return loadOperation;
    }

    public void ActivateScene()
    {
        Debug.Log("Activating Scene..");
        loadOperation.allowSceneActivation = true;//load it now! 

        Destroy(gameObject);
    }

    void Update()
    {
        // 0.9 therefore means the data is loaded and only activation is left.
        if (loadOperation != null && loadOperation.progress >= 0.9f)
        {
            canActivate = true;
        }

        //Activate only when loading has reached 0.9;
        if (canActivate && !activated)
        {
            ActivateScene();
            canActivate = false;
            activated = true;
        }

        RotateIcon(rotationSpeed);
    }

    private void RotateIcon(float speed)
    {
        // The speed is in degrees per second; 60 gives one full turn every 6 seconds.
        iconObject.transform.Rotate(Vector3.back * (speed * Time.deltaTime)); //Magic Here :)
    }

    /// <summary>
    /// Truncate the specified value and digits.
    /// </summary>
    /// <param name="value">Value.</param>
    /// <param name="digits">Digits.</param>
    static float Truncate(float value, int digits)
    {
        // Cuts toward zero, for example Truncate(3.14159, 2) gives 3.14 and Truncate(-1.239, 2)
        // gives -1.23.
        double mult = Mathf.Pow(10.0f, digits);
        double result = System.Math.Truncate(mult * value) / mult;
        return (float)result;
    }
}
