/*
 * Slides the toolbar with a position tween, toggling expanded on each request. While locked is
 * set, no new slide starts. Unlock clears the lock and calls the scroll view's
 * RestrictWithinBounds.
 */
using UnityEngine;

public class ToolbarHolderBehaviour : MonoBehaviour
{
	bool expanded = false;
	
	bool locked = false;
	
	public TweenPosition tweenPosition;
	
	private void AnimateToolbarState()
	{
		if(expanded)
		{
			Collapse();
		}
		else
		{
			Expand();
		}
	}
	
	private void Expand()
	{
		if(!locked && !expanded)
		{
			expanded = true;
			locked = true;
			// Resetting the factor restarts the tween from the collapsed end; Collapse does the
			// same from 1 and plays in reverse.
			tweenPosition.tweenFactor = 0;
			tweenPosition.PlayForward();
		}
	}
	
	private void Collapse()
	{
		if(!locked && expanded)
		{
			expanded = false;
			locked = true;
			tweenPosition.tweenFactor = 1;
			tweenPosition.PlayReverse();
		}
	}
	
	public void Unlock()
	{
		Puzzle.Instance.scrollerScrollView.RestrictWithinBounds(false);
		locked = false;
	}
}
