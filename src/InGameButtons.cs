using System;
using UnityEngine;

/// <summary>
/// Runs the in-game pause and restart buttons. Button clicks, the R key, cancel and app suspension
/// all go through OnPauze or OnRestart. These change LevelManager's IsLevelPauzed flag, show or
/// hide the paused menu and refresh the NGUI sprites.
/// </summary>
public class InGameButtons : MonoBehaviour
{
    public const string iconPauzed = "icon_pause_blue";
    public const string iconUnpauzed = "icon_pause_white";
    public const string iconRestart = "icon_restart_white";
    public const string iconRestartPauzed = "";

    public Camera backgroundCamera;

    public InGamePauzedMenu inGamePauzedMenu;

    public InGameCompletedMenu inGameCompletedMenu;

    public UIButton pauzeButton;

    public UIButton restartButton;

    public UISlicedSprite pauzeSprite;

    public UISlicedSprite restartSprite;

    public GameObject restartButtonObject;

    /// <summary>
    /// Copy of the pause state that is used only to pick sprites; PauzeGame and UnPauzeGame set it
    /// together with LevelManager's flag.
    /// </summary>
    private bool paused;

    /// <summary>
    /// False only for the NoTouch controller type; Enable reads it.
    /// </summary>
    private bool touch;

	void Awake()
    {
        if (ControllerType.Instance.controllerType == Instance.ControllerType.NoTouch)
            touch = false;
        else
            touch = true;

        SetPauzeIcon();
        SetRestartIcon();

        UIEventListener.Get(this.pauzeButton.gameObject).onClick = OnPauze;

        UIEventListener.Get(this.restartButton.gameObject).onClick = OnRestart;

        // OnCompleted runs when LevelManager raises Completed.
        LevelManager.Instance.Completed += OnCompleted;
	}

    void Update()
    {
        // The R key uses the overload without a parameter, so unlike a button click it plays no
        // sound.
        if (Input.GetKeyDown(KeyCode.R))
            OnRestart();
    }

    private void SetPauzeIcon()
    {
        pauzeSprite.spriteName = GetPauzeIcon();
    }

    private void SetRestartIcon()
    {
        restartSprite.spriteName = GetRestartIcon();
    }

    private string GetPauzeIcon()
    {
        if (paused)
            return iconPauzed;
        else
            return iconUnpauzed;
    }

    /// <summary>
    /// Besides naming a sprite, this shows or hides the restart button's object: while paused the
    /// object is hidden and an empty name is returned.
    /// </summary>
    private string GetRestartIcon()
    {
        if (paused)
        {
            NGUITools.SetActive(restartButtonObject, false);

            return String.Empty;
        }
        else
        {
            NGUITools.SetActive(restartButtonObject, true);
            
            return iconRestart;
        }
    }

    /// <summary>
    /// Ignores pauseStatus and only pauses when the level isn't already paused, so the app resuming
    /// never unpauses.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (!LevelManager.Instance.IsLevelPauzed)
            OnPauze(gameObject);
    }

    private void OnPauze(GameObject obj)
    {
        if (SFXManager.Instance != null)
            SFXManager.Instance.PlayOneTime("Pause");

        // The toggle reads LevelManager's flag, not the local field, so after OnCompleted has set
        // the flag a click takes the unpause branch.
        if (LevelManager.Instance.IsLevelPauzed)
        {
            inGamePauzedMenu.Disable();

            UnPauzeGame();
        }
        else
        {
            inGamePauzedMenu.Enable();
           
            PauzeGame();
        }

        SetPauzeIcon();
        SetRestartIcon();
    }

    private void OnRestart()
    {
        // Restarting while paused clears the pause first, so the input manager object is active
        // again before the current level reloads.
        if (LevelManager.Instance.IsLevelPauzed)
        {
            inGamePauzedMenu.Disable();

            UnPauzeGame();
        }

        LevelManager.Instance.LoadLevel(LevelManager.Instance.CurrentLevel);

        SetPauzeIcon();
        SetRestartIcon();
    }

    private void OnRestart(GameObject obj)
    {
        if (SFXManager.Instance != null)
            SFXManager.Instance.PlayOneTime("Pause");

        OnRestart();
    }

    public void Enable()
    {
        NGUITools.SetActive(gameObject, true);
        
        // Without touch, only this object is active and its children stay hidden.
        if (!touch)
            NGUITools.SetActiveChildren(gameObject, false);

        SetPauzeIcon();
        SetRestartIcon();
    }

    public void Disable()
    {
        NGUITools.SetActive(gameObject, false);
    }

    /// <summary>
    /// Sets only LevelManager's flag and leaves the local paused field unchanged; the completed
    /// menu switches the input object off.
    /// </summary>
    private void OnCompleted()
    {
        LevelManager.Instance.IsLevelPauzed = true;

        inGameCompletedMenu.Enable();

        Disable();
    }

    private void OnCancel()
    {
        // Cancel toggles the pause exactly like the pause button.
        OnPauze(gameObject);
    }

    void OnEnable()
    {
        // Refreshes the sprites whenever the object becomes active again, for example after
        // Disable and then Enable.
        SetPauzeIcon();
        SetRestartIcon();
    }

    public void PauzeGame()
    {
        LevelManager.Instance.IsLevelPauzed = true;

        // Deactivates the input manager's GameObject while paused; UnPauzeGame activates it again.
        iO.InputManager.Instance.gameObject.SetActive(false);

        paused = true;

        SetPauzeIcon();
        SetRestartIcon();
    }

    public void UnPauzeGame()
    {
        LevelManager.Instance.IsLevelPauzed = false;

        iO.InputManager.Instance.gameObject.SetActive(true);

        // Only unpausing touches the background camera; PauzeGame never enables it.
        backgroundCamera.enabled = false;

        paused = false;

        SetPauzeIcon();
        SetRestartIcon();
    }
}
