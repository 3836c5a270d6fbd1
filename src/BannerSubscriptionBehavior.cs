/*
 * Forwards a press to UIManager's purchase call and switches the serialized UIButton between a
 * white, enabled look when the flag is true and a grey, disabled one otherwise.
 */
using UnityEngine;

public class BannerSubscriptionBehavior : MonoBehaviour
{
    [SerializeField]
    private UIButton _button;

    public void OnButtonPressed() {
        UIManager.Instance.PucrhaseRequiredForUnityIap();
    }

    public void SetEnableButton(bool isEqualCenter) {
        if (isEqualCenter) {
            _button.enabled = true;
            _button.defaultColor = Color.white;
            _button.SetState(UIButtonColor.State.Normal, true);

            _button.enabled = true;
        } else {
            // The button is enabled before the grey state is set and only switched off afterwards.
            _button.enabled = true;
            _button.defaultColor = Color.grey;
            _button.disabledColor = Color.grey;

            _button.SetState(UIButtonColor.State.Disabled, true);
            _button.enabled = false;
        }
    }
}
