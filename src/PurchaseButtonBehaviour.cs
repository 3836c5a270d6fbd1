/*
 * Starts a purchase for the active page's picture set through UIManager's subscription path, and
 * does nothing unless the set reports that it can be purchased. It also enables or disables its
 * UIButton.
 */
using UnityEngine;



public class PurchaseButtonBehaviour : MonoBehaviour
{
	UIButton btn;
	
	void Awake()
	{
		btn = this.GetComponent<UIButton>();
	}

	public void PurchaseButtonClicked()
	{
		_Purchase();
	}
	
	public static void _Purchase()
	{
		DLC.PictureSet set = DLC.Content.GetPictureSet(UIManager.Instance.ActivePage.code);
		if (!set.CouldBePurchased){
			return;
		}
		
		PurchaseSubscription();
		
	}

	static void ShowSpecialButDialogWindow()
	{
		BuyDialogWindowBehavior window = UIManager.Instance.GetComponentInChildren<BuyDialogWindowBehavior>();
		if (window != null)
		{
			window.ShowContentWindow();
		}
	}

	static void PurchaseSubscription()
	{
        UIManager.Instance.PucrhaseRequiredForUnityIap();
	}
	
	static void PurchasePackage()
	{
		UIManager.Instance.PurchaseRequired();
	}
	
	public void SetPurchaseButtonState(bool state)
	{
		// btn is assigned in Awake, so this must not be called before Awake.
		btn.isEnabled = state;
	}
}
