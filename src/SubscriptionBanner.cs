/*
 * Shows the banner by setting AnimatedAlpha to full and playing the Scaler animation; its
 * subscribe button hands off to UIManager.PucrhaseRequiredForUnityIap.
 */
using UnityEngine;

public class SubscriptionBanner : MonoBehaviour
{
    private UIWidget widget;

    void Start()
    {
        widget = GetComponent<UIWidget>();
    }

    public void Show()
    {
        GetComponent<AnimatedAlpha>().alpha = 1f;
        PlayShowAnimation();
    }

    public void OnSubscribeButtonClicked()
    {
        UIManager.Instance.PucrhaseRequiredForUnityIap();
    }

    private void PlayShowAnimation()
    {
        GetComponent<Animation>().Play("Scaler");
    }
}
