/*
 * Shows either the subscribe or the unsubscribe button, depending on whether the subscription is
 * active, and repositions their parent grid.
 */
using UnityEngine;
using DLC;

public class SubscribeButtonBehavior : MonoBehaviour
{
	[SerializeField]
	private GameObject UnsubscribeButton;
	private UIGrid grid;
	void Start()
	{
		grid = transform.parent.GetComponent<UIGrid>();
		DestroyButton();
	}

	void DestroyButton()
    {
		// Nothing is destroyed here: this button is hidden and the unsubscribe button shown
		// exactly when the subscription is active.
		bool IsSubscriptionActivated = SubscriptionItem.IsPurchasedActive;

        this.gameObject.SetActive(!IsSubscriptionActivated);

		UnsubscribeButton.SetActive(IsSubscriptionActivated);
		grid.repositionNow = true;

	}

	public static void UpdateButtonState()
	{
		// GetComponentInChildren without includeInactive skips inactive objects. A hidden
		// subscribe button is therefore not found, and nothing updates.
		SubscribeButtonBehavior subscribeButtonBehaviour = UIManager.Instance != null ? UIManager.Instance.GetComponentInChildren<SubscribeButtonBehavior>() : null;
		if (subscribeButtonBehaviour != null)
		{
			subscribeButtonBehaviour.DestroyButton();
		}
	}

    public static void buySubscription()
    {
        if (!SubscriptionItem.IsPurchasedActive)
        {
			UIManager.Instance.PucrhaseRequiredForUnityIap();
        }
    }

	public void OnSubscribeButtonClicked()
	{
		buySubscription();
		UIManager.Instance.BroadcastMessage("SettingsHide", SendMessageOptions.DontRequireReceiver);
	}
}
