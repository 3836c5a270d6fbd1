/*
 * Forwards the settings close and toggle buttons as SettingsHide and ToggleSettingsWindow messages
 * broadcast under UIManager; a missing receiver is not an error.
 */
using UnityEngine;

public class SettingsWindowControlBehaviour : MonoBehaviour
{
    public void SettingCloseButtonClicked()
    {
        UIManager.Instance.BroadcastMessage("SettingsHide", SendMessageOptions.DontRequireReceiver);
    }

    public void SettingsWindowToggleState()
    {
        UIManager.Instance.BroadcastMessage("ToggleSettingsWindow", SendMessageOptions.DontRequireReceiver);
    }
}
