/*
 * On click opens the unsubscribe dialog and sends SettingsHide to UIManager's object and its
 * children.
 */
using UnityEngine;

public class UnsubscribeButtonBehavior : MonoBehaviour
{
    public void OnUnsubscribeButtonClick()
    {
        DialogBox.GeneratorBehaviour.CreateUnsubscribeDialog();
        UIManager.Instance.BroadcastMessage("SettingsHide", SendMessageOptions.DontRequireReceiver);
    }
}
