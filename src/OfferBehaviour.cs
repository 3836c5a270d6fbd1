/*
 * Fills one offer entry with its text and reveals the matching button, then acts on confirmation
 * by offer type. A purchase offer closes the interceptor panel and starts a purchase. The
 * video-unlock type closes the panel, stores the offer on UIManager and plays a Vungle video.
 */
using Assets.Scripts.Shared.Statistics;
using UnityEngine;
using UnityEngine.UI;
using DLC;

public class OfferBehaviour : MonoBehaviour 
{
    StoreOffer _offer;
    [SerializeField] UILabel _text;
    InterceptorBehaviour _parentContainer;
    [SerializeField] GameObject _buyButton;
    [SerializeField] GameObject _unlockButton;

    public void SetOfferProperties(StoreOffer offer)
    {
        _offer = offer;
        _text.text = offer.Text;

        // This is an exact, case-sensitive match, so any other Button value leaves both buttons as
        // they were.
        if(_offer.Button == "BUY")
        {
            _buyButton.SetActive(true);
        }
        if(_offer.Button == "UNLOCK")
        {
            _unlockButton.SetActive(true);
        }
    }

    public void OfferConfirmed()
    {
        Debug.Log("Offer Confirmed");

        if (_offer.Type == StoreOfferType.PURCHASE)
        {
            UIManager.Instance.CloseInterceptorsPanel();
            PurchaseButtonBehaviour._Purchase();

        }
        else if (_offer.Type == StoreOfferType.UNLOCK_ACTIVE_PICTURE_VUNGLE)
        {
            UIManager.Instance.CloseInterceptorsPanel();
            UIManager.Instance.ConfirmedOffer = _offer;

            UIManager.PlayVungleVideo();
        }
    }
}
