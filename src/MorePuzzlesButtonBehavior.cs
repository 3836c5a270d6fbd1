/*
 * Handles the more-puzzles button by asking UIManager to update the game mode, passing whether the
 * showcase should be destroyed. Buttons marked isScroll are blocked during the first and second
 * tutorials. Start caches the banner, top panel and back button found under UIManager.
 */
using System;
using UnityEngine;

public class MorePuzzlesButtonBehavior:MonoBehaviour
{
    private TopPanelBackgroundManager topPanel;
    private BackButtonBehavior backButton;
    private BannerPuzzlesBehavior banner;
    [SerializeField]
    private bool needDestroyShowCaseBehavior = false;
    [SerializeField]
    private bool isScroll = false;
    void Start()
    {
        banner = UIManager.Instance.GetComponentInChildren<BannerPuzzlesBehavior>();
        topPanel = UIManager.Instance.GetComponentInChildren<TopPanelBackgroundManager>();
        backButton = UIManager.Instance.GetComponentInChildren<BackButtonBehavior>();
    }

    public void OnMorePuzzlesButtonClick()
    {
        if (isScroll)
        {
            // Only buttons marked isScroll check the tutorial. While the tutorial is in its first
            // or second mode, the click is dropped.
            if (Tutorial.TutorialController.GetCurrentTutorialMode.Equals(Tutorial.TutorialController.TUTORIAL_MODE.FIRST_TUTORIAL) ||
                Tutorial.TutorialController.GetCurrentTutorialMode.Equals(Tutorial.TutorialController.TUTORIAL_MODE.SECOND_TUTORIAL))
            {
                return;
            }
        }
        UIManager.Instance.UpdateGameMode(true, needDestroyShowCaseBehavior);
    }
}
