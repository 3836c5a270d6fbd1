using UnityEngine;

/// <summary>
/// Class manages hint button state
/// </summary>
public class ButtonHintBehaviour : MonoBehaviour
{
	
	public BackgroundHint hintImage;
	
	private bool visible;
	
	private UIToggle toggler;
	
	private bool initialized;
	
	public void PuzzleLoaded()
	{
		toggler = gameObject.GetComponent<UIToggle>();
		toggler.enabled = true;
		visible = SaveGameManager.state.hintVisible;
		toggler.value = visible;
		UpdateState();
		initialized = true;	// PuzzleLoaded is broadcasted to all scene, and on invocation of StateChanged we don't know is this button already loaded, if not it acts as button is pressed
		
	}
	
	/// <summary>
	/// Toggles the stored value instead of reading toggler.value, so both must stay in step; the
	/// new value is saved on every change.
	/// </summary>
	public void StateChanged()//NGUI
	{
		if (initialized) // if not loaded hint visible state learned from savefile 
		{
			visible = !visible;
			SaveGameManager.state.hintVisible = visible;
			SaveGameManager.Save();
			UpdateState();
		}
	}
	
	private void UpdateState()
	{
		hintImage.ChangeState(visible);
	}
}
