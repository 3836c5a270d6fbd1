/*
 * Shows or hides the left and right arrow objects independently by toggling their active state.
 */
using UnityEngine;

public class ArrowController : MonoBehaviour
{
	
	[SerializeField]
	private GameObject leftArrow, rightArrow;

	public void	UpdateLeftArrowVisibility (bool visible)
	{
		leftArrow.SetActive (visible);
	}
	public void	UpdateRightArrowVisibility (bool visible)
	{
		rightArrow.SetActive (visible);
	}
}
