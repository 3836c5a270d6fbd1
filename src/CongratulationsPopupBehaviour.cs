/*
 * Shows the congratulations popup with music and a scale-in animation. Once that stops, it plays
 * the puzzle animations one after another in an endless cycle. A click after showing broadcasts
 * CongratulationFinished from the assemble page manager's object and hides the popup. Deactivating
 * the object stops its coroutines, which ends the cycle.
 */
using UnityEngine;
using System.Collections;

public class CongratulationsPopupBehaviour:MonoBehaviour
{
	private bool shown = false;
	

	[SerializeField] private Animation PopUpScalerAnimation;
	[SerializeField] private Animation [] PuzzlesAnimations;
	private int animationPosition = 0;
	
	public void ShowMe()
	{
		MusicPlayer.PlayCongratulations();
		gameObject.SetActive(true);
		PopUpScalerAnimation.Play("CongratulationsScaler");
		shown = true;
		StartCoroutine(WaitForPopUpAnimationCorutine());
	}
	
	IEnumerator WaitForPopUpAnimationCorutine()
	{
		do
		{
			// The loop waits at least one frame before testing isPlaying, since the animation was
			// started in the same frame.
			yield return null;
		}while(PopUpScalerAnimation.isPlaying);
		
		PlayPuzzleAnimation();
	}
	
	private void PlayPuzzleAnimation()
	{
		PuzzlesAnimations[animationPosition].Play("PuzzleScaler");
		StartCoroutine(WaitForPuzzleAnimationCorutine());
	}
	
	IEnumerator WaitForPuzzleAnimationCorutine()
	{
		do
		{
			yield return null;
		}while(PuzzlesAnimations[animationPosition].isPlaying);
		
		// Wraps to the first animation after the last; with three animations the order is
		// 0,1,2,0,1,...
		animationPosition = animationPosition + 1 < PuzzlesAnimations.Length ? animationPosition + 1 : 0;
		
		PlayPuzzleAnimation();
	}

	public void Clicked()
	{
		// The shown flag ignores clicks before ShowMe and repeated clicks after the popup has
		// closed.
		if(shown)
		{
			UserCongratulated();
			gameObject.SetActive(false);
			shown = false;
		}
	}
	
	public void UserCongratulated()
	{
		AssemblePageUIManager.instance.gameObject.BroadcastMessage("CongratulationFinished");
	}
}
