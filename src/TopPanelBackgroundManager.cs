/*
 * Switches the top panel's sprite between two backgrounds. When pressed, it either triggers the
 * back button or changes the game mode, depending on whether My Collection is active.
 */
using UnityEngine;

public class TopPanelBackgroundManager : MonoBehaviour {


    [SerializeField]
    private Sprite GameName;
    [SerializeField]
    private Sprite PuzzleGallery;
    private BackButtonBehavior backButton;
    private UI2DSprite bg2dSprite;

    void Start ()
	{
		backButton= UIManager.Instance.GetComponentInChildren<BackButtonBehavior>();
        bg2dSprite = GetComponent<UI2DSprite>();
	}

    public void UpdateBackgdound(bool setPuzzleGalleryBackground)
    {
        bg2dSprite.sprite2D = setPuzzleGalleryBackground ? PuzzleGallery : GameName;
    }

    public void OnPress(bool isPressed)
    {
        // NGUI sends OnPress for both press and release, and only the press acts.
        if (isPressed)
        {
            onTopPanelButtonClicked();
        }
    }

    private void onTopPanelButtonClicked()
    {
        // This is fixed at true, so the else-if branch runs exactly when My Collection is active.
        bool isPuzzleGallery = true;

        bool isMyCollection = PackageSelectorBuilder.instance.isMyCollectionActive;
        if (!isMyCollection)   //Game Name
        {
            // A nonzero alpha is read as the back button being visible, and then its click handler
            // runs instead of a mode change.
            if (backButton.alpha.alpha != 0)    //if BACK button is active then click
            {
                backButton.ClickNameMenu();
            }
            else    //UpdateGameMode
            {
                UIManager.Instance.UpdateGameMode(false, true);
            }
        }
        else if (isMyCollection == isPuzzleGallery)     //Puzzle Gallery
        {
            Assets.Scripts.Shared.Statistics.Statistics.TrackPuzzlesGalleryButtonPressed();

            if (backButton.alpha.alpha != 0)    //if BACK button is active then click
            {
                backButton.Click();
            }
            else    //UpdateGameMode
            {
                UIManager.Instance.UpdateGameMode(true, true);
            }
        }
    }
}
