/*
 * A one-button dialog: Start sets the back button state, SetupButtonClick runs the caller's
 * handler with an empty string and then closes, and closing destroys the object and restores
 * BackButtonHelper.ReserveState.
 */
using UnityEngine;

public class UIBox : MonoBehaviour
{
    [SerializeField]
    private UIButton UiBoxButton;

    [SerializeField]
    private UILabel ButtonLabel;

	private void Start ()
	{
        BackButtonHelper.SetCurrentState(BackButtonHelper.BACK_BUTTON_STATE.CLOSE_UI_BOX);
	}

    public delegate void UiBoxButtonClick(string temp);

    public void SetupButtonClick(string ButtonText, UiBoxButtonClick OnButtonClick) 
    {
        // Each call adds another delegate; Destroy is deferred to the end of the frame, so the
        // state restore in CloseUiBox still runs.
        UiBoxButton.onClick.Add(new EventDelegate(() =>  {  OnButtonClick("");  this.CloseUiBox();  }));
        ButtonLabel.text = ButtonText;
    }


    public void CloseUiBox() 
    {
        Destroy(this.gameObject);
        BackButtonHelper.CurrentState = BackButtonHelper.ReserveState;
    }
}
