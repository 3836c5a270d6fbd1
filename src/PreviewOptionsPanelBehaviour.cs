/*
 * Activates the button whose index in _buttons equals the state's enum value (DOWNLOAD 0, PURCHASE
 * 1, TRY 2) and deactivates every other button.
 */
using UnityEngine;

public class PreviewOptionsPanelBehaviour : MonoBehaviour {
	public enum PreviewOptionsPanelState{
		DOWNLOAD,
		PURCHASE,
		TRY
	}

	PreviewOptionsPanelState _state;

	[SerializeField]
	GameObject[] _buttons;


	public void SetPreviewOptionsPanelState(PreviewOptionsPanelState state)
	{
		_state = state;
		ApplyState ();
	}

	void ApplyState()
	{
		for (int i = 0; _buttons.Length > 0 && i < _buttons.Length; ++i) {
			if (i == (int)_state) {
				_buttons [i].SetActive (true);
			} else {
				_buttons [i].SetActive (false);
			}
		}
	}
}
