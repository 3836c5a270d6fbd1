/*
 * Shows an interceptor panel anchored to the scene's "UI Root". It fills one container with banner
 * or offer instances built from a prefab. A SizeCatcher then measures the filled content, and when
 * that redraw finishes the container's table is repositioned. A default button buys the item given
 * through DefaultItem, and both the close and default buttons close the panel through UIManager.
 * Awake caches the root, widget and table, and Start anchors the widget and sets the back-button
 * state.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Shared.Tool;
using DLC;

public class InterceptorBehaviour : MonoBehaviour
{
    private Transform _root;
    private UIWidget _widget;
    private TradingItem _defaultItem;
    [SerializeField] private UILabel _defaultLabel;
    [SerializeField] private GameObject _defaultButtonObject;
    [SerializeField] private Transform _bannerContainer;
    private UITable _bannerContainerTable;
    [SerializeField] private SizeCatcher _catcher;

    public TradingItem DefaultItem
    {
        set 
        {
            // Only the field is set when no label is assigned. With a label and Name "Forest", the
            // text becomes: Buy "Forest" only.
            _defaultItem = value;
            if(_defaultLabel != null)
            {
                _defaultLabel.text = "Buy \"" + value.Name + "\" only" ;
            }
        }
    }

    private void Awake()
    {
        // The root is found by object name, so the scene needs an object called exactly "UI Root";
        // Start anchors the widget to it.
        _root = GameObject.Find("UI Root").transform;
        _widget = GetComponent<UIWidget>();
        _bannerContainerTable = _bannerContainer.GetComponent<UITable>();
    }
    void Start()
    {
        _widget.SetAnchor(_root);
        BackButtonHelper.SetCurrentState(BackButtonHelper.BACK_BUTTON_STATE.CLOSE_INTERCEPTOR_PANEL);
    }
    public void AddBanners(List<StoreBanner> banners, GameObject bannerPrefab, UIWidget InterceptorParentWidget)
    {
        int i = 0;
        foreach(StoreBanner banner in banners)
        {
            var result = NGUITools.AddChild(_bannerContainer.gameObject, bannerPrefab);
            // Post-increment names the children "0 Intercept", "1 Intercept" and so on, in list
            // order.
            result.name = i++ + " Intercept";
            InterceptorBannerBehaviour bannerBehaviour = result.GetComponent<InterceptorBannerBehaviour>();
            bannerBehaviour.SetBannerProperties(banner);
        }
        // The catcher keeps one callback because SetOnRedrawFinished clears earlier ones. Setting
        // Redraw makes its next Update resize to the new children and only after that run
        // RepositionBannerContainer.
        _catcher.InterceptorParentWidget = InterceptorParentWidget;
        _catcher.SetOnRedrawFinished(new EventDelegate(RepositionBannerContainer));
        _catcher.Redraw = true;
    }
    void RepositionBannerContainer()
    {
        _bannerContainerTable.Reposition();
    }
    public void AddOffers(List<StoreOffer> offers, GameObject offerPrefab, UIWidget InterceptorParentWidget)
    {
        int i = 0;
        foreach(StoreOffer offer in offers)
        {
            var result = NGUITools.AddChild(_bannerContainer.gameObject, offerPrefab);
            result.name = i++ + " Intercept";
            OfferBehaviour offerBehaviour = result.GetComponent<OfferBehaviour>();
            offerBehaviour.SetOfferProperties(offer);
        }
        // This is the same hand-off as AddBanners, so calling both replaces the earlier callback
        // with an identical one and triggers one more redraw.
        _catcher.InterceptorParentWidget = InterceptorParentWidget;
        _catcher.SetOnRedrawFinished(new EventDelegate(RepositionBannerContainer));
        _catcher.Redraw = true;
    }
    public void DefaultButtonPressed()
    {
        UIManager.Instance.CloseInterceptorsPanel();
        UIManager.Instance.PurchaseRequestConfirmed(_defaultItem);
    }
    public void RemoveDefaultButton()
    {
        NGUITools.Destroy(_defaultButtonObject);
    }
    public void CloseButtonClicked()
    {
        UIManager.Instance.CloseInterceptorsPanel();
    }
    void Update()
    {

    }
}
