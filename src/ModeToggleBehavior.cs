/*
 * Ties one UIToggle to a game mode number. When the toggle turns on, that number becomes
 * GameState.Mode and the UI is told the mode changed.
 */
using System.Collections;
using UnityEngine;

public class ModeToggleBehavior : MonoBehaviour
{
	
	public int mode;
	private UIToggle toggle;
	
	private IEnumerator Start()
	{
		yield return new WaitForSeconds(0.05f); // hack because nullreference is thrown
		this.toggle = GetComponent<UIToggle>();
        toggle.onChange.Add(new EventDelegate(ReportMode));
	}
	
	public void ReportMode()
	{
        if (toggle != null)
        {
            // Turning the toggle off is ignored, so in a toggle group only the newly selected
            // toggle writes the mode.
            if (toggle.value)
            {
                GameState.Mode = mode;
                //changing, because different ui for both modes
                PackageSelectorBuilder.instance.uiManager.OnModeChanged();
            }
        }
	}
}
