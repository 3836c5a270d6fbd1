/*
 * Drives the border-filter toggle and registers itself with Puzzle.Instance on Start. A user flip
 * during play stores the toggle value and broadcasts it to the UI manager object.
 * ChangeStateButtonFilter greys the button out and switches the filter off whenever no border
 * piece is left off the field, and re-enables the button once one is available again.
 */
using UnityEngine;

/// <summary>
/// Class manages Filter conditions state
/// </summary>
public class ButtonFilterBehaviour : MonoBehaviour
{

	
	
	[SerializeField]
	private GameObject uiManager;
	
	private bool filterState;
	
	private UIToggle toggle;
	private BoxCollider _collider;
	private UIButton _button;
	// Use this for initialization
	void Start ()
	{
		toggle = gameObject.GetComponent <UIToggle>();
		_collider = GetComponent<BoxCollider>();
		_button = GetComponent<UIButton>();


		Puzzle.Instance.SetButtonFilter(this);
	}
	
	public void StateChanged() //NGUI
	{
		// Outside gameplay the change is neither recorded in filterState nor broadcast.
		if (!Puzzle.Instance.IsGamePlaying)
			return;

		filterState = toggle.value;
		
		uiManager.BroadcastMessage ("ToggleBorderFilterState",filterState);
	}
	
	public void SwitchFilterState(bool state)
	{
		toggle.value = state;

		StateChanged();
	}
	
	public void ChangeStateButtonFilter ()
	{
		// The re-enable branch only runs when the toggle was disabled, so an already active button
		// is not reset on every call.
		if(!_checkAvailabilityBorederPieces())
		{
			toggle.enabled = false;
			if (toggle.value)
			{
				toggle.value = !toggle.value;
			}
			_button.SetState(UIButtonColor.State.Disabled, true);
			_collider.enabled = false;
		}
		else
		{
			if(!toggle.enabled)
			{
				toggle.enabled = true;
				_button.SetState(UIButtonColor.State.Normal, true);
				_collider.enabled = true;
			}
		}
	}
	
	private bool _checkAvailabilityBorederPieces()
	{
		var available = false;
		// Walks only the edge cells, treating the index as row-major with PuzzleGrid.X columns. In
		// middle rows the first column jumps straight to the last. Example with X = 4 and 16
		// pieces: it visits 0,1,2,3,4,7,8,11,12,13,14,15.
		for(var i = 0; i < Puzzle.Instance.getSize(); )
		{
			if(!Puzzle.Instance.getPieces()[i].onField)
			{
				if(Puzzle.Instance.getPieces()[i].isBorderPiece())
				{
					available = true;
				}
			}
			if(i >= PuzzleGrid.X && i % PuzzleGrid.X == 0 && i < Puzzle.Instance.getSize() - PuzzleGrid.X)
			{
				i += PuzzleGrid.X - 1;
			}
			else
			{
				i++;
			}
		}
		
		return available;
	}
}
