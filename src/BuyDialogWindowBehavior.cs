/*
 * Fills a purchase dialog with two offers: the picture set of the active page and the first active
 * subscription. It repositions the layout, then shows the dialog by alpha alone. Each button
 * forwards to a UIManager purchase call and hides the dialog again. Start has to run before
 * ShowContentWindow, since the table is fetched there.
 */
using UnityEngine;
using System.Linq;
using System.Text;

public class BuyDialogWindowBehavior : MonoBehaviour {

    [SerializeField]
    UILabel SubscribeLabel;
    [SerializeField]
    UILabel BuyPackageLabel;
    UITable table;

    void Start () {
        table = GetComponentInChildren<UITable>();
    } 

    string BuyPackageContent
    {
        get
        {
            var product = DLC.Content.GetPictureSet(UIManager.Instance.ActivePage.code).TradingItem;
            StringBuilder message = new StringBuilder();
            // With a description, the text reads "You are going to buy Name (Description) for
            // Cost"; without one, the part in parentheses is dropped.
            if (string.IsNullOrEmpty(product.getDescription()))
            {
                message.AppendFormat("You are going to buy {0} for {1}", product.getName(), product.getLocalizedCost());
            }
            else
            {
                message.AppendFormat("You are going to buy {0} ({1}) for {2}", product.getName(), product.getDescription(), product.getLocalizedCost());
            }
            return message.ToString(); ;
        }
    }

    string SubscribeContent
    {
        get
        {
            // Takes the first subscription item marked active; with none active, there is no offer
            // to show.
            var product = DLC.Content.Instance.subscriptionItems.Values.ToList().Find(sItem => sItem.isActive);
            if (product == null)
                return string.Empty;

            StringBuilder message = new StringBuilder();
            message.AppendFormat("{0} for only {1} !", product.getDescription(), product.getLocalizedCost());
            return message.ToString(); ;
        }
    }

    public void ShowContentWindow()
    {
        BuyPackageLabel.text = BuyPackageContent;
        SubscribeLabel.text = SubscribeContent;
        // Repositions after the labels change so the table lays out the new text heights.
        table.Reposition();
        OpenWindow();
    }

    public void CloseWindow()
    {
        // Only alpha changes; the object stays active and its colliders can still receive input.
        GetComponent<UIWidget>().alpha = 0;
    }

    void OpenWindow()
    {
        GetComponent<UIWidget>().alpha = 1;
    }

    public void OnBuyButtonClick()
    {
        UIManager.Instance.PurchaseRequired();
        CloseWindow();
    }

    public void OnSubscribeButtonClick()
    {
        UIManager.Instance.PucrhaseRequiredForUnityIap();
        CloseWindow();
    }

    void Update () 
    {
    }
}
