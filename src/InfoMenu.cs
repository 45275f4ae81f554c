/*
 * Shows a scrollable text read from a TextAsset, with a back button that returns to MainMenu.
 * OnNext and OnPrevious scroll the panel by dragOffset in opposite directions, and OnCancel acts
 * as back.
 */
using UnityEngine;

public class InfoMenu : MonoBehaviour
{

    public MainMenu mainMenu;
    public UIButton backButton;
    public UILabel infoLabel;
    public TextAsset infoText;
    public UIDraggablePanel dragPanel;
    public float dragOffset = 0.5f;

    void Start()
    {
        infoLabel.text = infoText.text;
        UIEventListener.Get(backButton.gameObject).onClick = OnBack;
    }

    void Update()
    {

    }

    void OnBack(GameObject obj)
    {
        if (SFXManager.Instance != null)
            SFXManager.Instance.PlayOneTime("Cancel");

        // The main menu is activated before this one is hidden.
        NGUITools.SetActive(mainMenu.gameObject, true);
        NGUITools.SetActive(gameObject, false);
    }

    void OnCancel()
    {
        OnBack(null);
    }

    void OnNext()
    {
        // Negative offset scrolls one way and OnPrevious's positive offset scrolls the other, each
        // by dragOffset.
        dragPanel.Scroll(-dragOffset);
    }

    void OnPrevious()
    {
        dragPanel.Scroll(dragOffset);
    }
}
