/*
 * Shows or hides a settings window by setting its UIWidget alpha to 1 or 0, with _visible letting
 * ToggleSettingsWindow pick the opposite action.
 */
using UnityEngine;

public class SettingsHolderBehaviour : MonoBehaviour
{
    private UIWidget widget;
    private bool _visible;

    private void Awake()
    {
        widget = GetComponent<UIWidget>();
    }

    public void SettingsShow()
    {
        widget.alpha = 1;
        _visible = true;
        BackButtonHelper.SetCurrentState(BackButtonHelper.BACK_BUTTON_STATE.CLOSE_UI_BOX);
    }

    public void SettingsHide()
    {
        widget.alpha = 0;
        _visible = false;            
        // Hiding restores the reserved back-button state instead of a fixed one.
        BackButtonHelper.CurrentState = BackButtonHelper.ReserveState;
    }

    public void ToggleSettingsWindow()
    {
        if (_visible)
        {
            SettingsHide();
        }
        else
        {
            SettingsShow();
        }
    }
}
