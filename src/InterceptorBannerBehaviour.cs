/*
 * Fills a purchase banner and labels its button with the item's name; layout and texture loading
 * are left to the wrapped BannerBehaviour.
 */
using UnityEngine;



public class InterceptorBannerBehaviour : MonoBehaviour
{
    [SerializeField]
    private BannerBehaviour _banner;
    [SerializeField]
    UILabel _buttonLabel;
    InterceptorBehaviour _parentContainer;
    private void Start()
    {
    }

    private void Update()
    {
        
    }

    public void SetBannerProperties(DLC.StoreBanner banner)
    {
        _banner.SetBannerProperties(banner);
        // Needs banner.TradingItem to be non-null. An item named Cat gives the label Buy "Cat".
        _buttonLabel.text = "Buy \"" + banner.TradingItem.Name +"\"";
    }
}
