/*
 * Starts the game for the current picture only once per button instance. It resumes when the
 * picture's status in the current mode is STARTED, and starts fresh otherwise.
 */
using UnityEngine;
using DLC;

public class PlayButtonBehavior : MonoBehaviour
{
    private bool isButtonClicked = false;

    private void Start()
    {
        PicturesService.LastClosedImagePosition = -1;
    }
    private bool needStartNewGame
    {
        get
        {
            if (Content.GetActivePictureSet().GetAvailablePicture(GameState.GetIndex()).GetStatus(GameState.Mode) == PictureStatusState.STARTED)
            {
                return false;
            }
            return true;
        }
    }
    public void OmPlayButtonClick()
    {
        if(!isButtonClicked)
        {
            // Records the chosen index before starting the game; Start had reset it to -1.
            PicturesService.LastClosedImagePosition = GameState.GetIndex();
            UIManager.Instance.StartGame(needStartNewGame, true);
            isButtonClicked = true;
        }
    }
}
