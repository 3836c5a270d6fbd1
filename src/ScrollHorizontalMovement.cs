/*
 * Handles a tap on a picture in a horizontal scroller found two levels up the hierarchy. Tapping a
 * picture that is not the current screen loads textures for it; tapping the current one starts the
 * game in child mode, or otherwise opens full screen for a dynamic texture once the tutorial is
 * completed.
 */
using UnityEngine;

public class ScrollHorizontalMovement : MonoBehaviour
{
	[SerializeField] private ImageBehavior imageBehavior;

	private UIDragScrollView _dragScrollView;

	private void Start()
	{
		_dragScrollView = GetComponent<UIDragScrollView>();
		_dragScrollView.scrollView = transform.parent.parent.GetComponent<UIScrollView>();
	}


	public void OnMoveButton()
	{
		var scroller = transform.parent.parent.GetComponent<ScrollHorizontalSnap>();
		if (imageBehavior.ImageId != scroller.CurrentScreen)
		{
			scroller.GetCurrentCenter();
			scroller.UpdateScrollerTextures(imageBehavior.ImageId);
			return;
		}
		if (imageBehavior.isChildMode) StartGame();
        else
        {
            if (imageBehavior.IsTextureDynamic && Tutorial.TutorialController.GetCurrentTutorialMode == Tutorial.TutorialController.TUTORIAL_MODE.COMPLETED)
            {
                UIManager.Instance.OpenFullScreenWindow();
            }

        }
	}


	private void StartGame()
	{
		var set = DLC.Content.GetActivePictureSet();
		var pic = set.GetAvailablePicture(GameState.GetIndex());

		// OnlyPlay is true for any status other than UNDEFINED, NOT_COMPLETED or COMPLETED;
		// StartGame receives its negation as the first argument.
		var OnlyPlay = pic.GetStatus(GameState.Mode) != DLC.PictureStatusState.UNDEFINED &&
		               pic.GetStatus(GameState.Mode) != DLC.PictureStatusState.NOT_COMPLETED &&
		               pic.GetStatus(GameState.Mode) != DLC.PictureStatusState.COMPLETED;

		UIManager.Instance.StartGame(!OnlyPlay, false);
	}
}
