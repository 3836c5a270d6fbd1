/*
 * Handles the home button. It goes straight to the previous scene unless the quit dialog feature
 * is on and the puzzle isn't completed; then it shows a dialog instead. After congratulations it
 * starts the stars blinking and broadcasts Collapse.
 */
using UnityEngine;

/// <summary>
/// Backs Previous Scene on Android BackButton press
/// </summary>
public class HomeBehavior:MonoBehaviour
{
	[SerializeField]
	StarsContainerBehaviour starsContainer;

	public void GoHome()
	{
		if(FeatureManager.IsShowQuitDialog() && !SaveGameManager.state.completed)// means we didn't pass the puzzle
		{
			showDialogBox();
		}
		else
		{
			StartCoroutine (GoHomeHelper.LoadPreviousScene());
		}
	}
	
	public void CongratulationFinished()
	{
		starsContainer.BlinkStart();
		AssemblePageUIManager.instance.gameObject.BroadcastMessage("Collapse", SendMessageOptions.DontRequireReceiver);
	}
	
	[SerializeField] private CustomDialogBox customDialog;

    private void showDialogBox()
    {
        // Falls back to the puzzle's own quit dialog when no custom dialog is assigned or it
        // doesn't need a banner.
        if (customDialog != null && customDialog.NeedShowBanner)
        {
            customDialog.ShowDialogBox();
        }
        else
        {
            Puzzle.Instance.ShowQuitDialog();
        }
    }
}
