/*
 * Shows one store banner. SetBannerProperties sizes the widget, hides the image and button, and
 * asks LocalTextureLoader for the picture. The loader calls LocalTextureLoaded back through
 * IHaveTexture when the texture arrives. That callback shows the image, applies the banner's text
 * settings and enables the button if the banner has any action. A click goes through BannerClicked
 * to OnBannerMode, which starts a subscription purchase, an item purchase or a URL depending on
 * the banner's fields. The loaded texture is cached and destroyed along with the component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BannerBehaviour : MonoBehaviour, IHaveTexture
{
    private bool textureLoaded = false;
    private Animation animator;
    private UITexture _image;
    private UIWidget _layoutElement;
    private DLC.StoreBanner _banner;
    private UILabel _text;
    private UIWidget _textTransform;
    private UIButton _button;
    public bool isEnabled;
    /// <summary>
    /// Texture handed back by LocalTextureLoader in LocalTextureLoaded; OnDestroy destroys it.
    /// </summary>
    private Texture CashedTexture;
    /// <summary>
    /// Static and shared by all banners: raised after each banner's texture finishes loading.
    /// </summary>
    public static Action LoadStop;
    private enum BANNER_MODE
    {
        OPEN_PACKAGE,
        BUY_ITEM,
        OPEN_URL,
        BUY_SUBSCRIPTION,
        UNDEFINED

    }



    public string ItemID {get { return _banner.ItemID;}}

    public bool isSubscriptionBanner { get { return _banner.isForSubscription; } }

    public bool IsTextureLoaded()
    {
        return textureLoaded;
    }

    /// <summary>
    /// A subscription banner always gives BUY_SUBSCRIPTION. Otherwise exactly one of TradingItem,
    /// OpenUrl and PackageAlias must be set for a specific mode.
    /// </summary>
    private BANNER_MODE CurrentBannerMode
    {
        get
        {
            if (_banner.isForSubscription)
            {
                return BANNER_MODE.BUY_SUBSCRIPTION; ;
            }
            // Example: a TradingItem with empty OpenUrl and PackageAlias gives BUY_ITEM. A
            // TradingItem together with a non-empty OpenUrl fails all three checks and gives
            // UNDEFINED.
            if (_banner.TradingItem != null && string.IsNullOrEmpty(_banner.OpenUrl) && string.IsNullOrEmpty(_banner.PackageAlias))
            {
                return BANNER_MODE.BUY_ITEM;
            }
            if (_banner.TradingItem == null && !string.IsNullOrEmpty(_banner.OpenUrl) && string.IsNullOrEmpty(_banner.PackageAlias))
            {
                return BANNER_MODE.OPEN_URL;
            }
            if (_banner.TradingItem == null && string.IsNullOrEmpty(_banner.OpenUrl) && !string.IsNullOrEmpty(_banner.PackageAlias))
            {
                return BANNER_MODE.OPEN_PACKAGE;
            }
            return BANNER_MODE.UNDEFINED;
        }
    }

    /// <summary>
    /// Destroys the cached texture and drops the image and banner references.
    /// </summary>
    private void OnDestroy()
    {
        DestroyImmediate(CashedTexture);
        _image = null;
        _banner = null;
    }

    /// <summary>
    /// Write-only. A non-empty URL starts a texture request that targets _image and reports back to
    /// LocalTextureLoaded. A null or empty URL does nothing, so the image stays clear and the
    /// button stays disabled.
    /// </summary>
    private string _imageUrl
    {
        set
        {
            if (!string.IsNullOrEmpty(value))
            {
                LocalTextureLoader.RequestTexture(this, value, _image);
            }
        }
    }

    private void Awake()
    {
        this.animator = GetComponent<Animation>();
        this._layoutElement = GetComponent<UIWidget>();
        this._image = GetComponent<UITexture>();
        this._button = GetComponent<UIButton>();
        // Needs a UILabel among the children; the text widget is taken from the label's own
        // GameObject.
        this._text = GetComponentInChildren<UILabel>();
        this._textTransform = _text.gameObject.GetComponent<UIWidget>();
    }

    /// <summary>
    /// Uses the components cached in Awake, so it must run after Awake.
    /// </summary>
    public void SetBannerProperties(DLC.StoreBanner banner)
    {
        this._banner = banner;
        _image.color = Color.clear;
        // Size is truncated to whole pixels, so 320.7 becomes 320.
        _layoutElement.width = (int)this._banner.Size.x;
        _layoutElement.height = (int)this._banner.Size.y;
        this._imageUrl = banner.ImageURL;
        _text.text = string.Empty;
        // Stays disabled until LocalTextureLoaded runs, so nothing can be clicked before the
        // picture shows.
        _button.enabled = false;
    }

    public void LocalTextureLoaded(List<UITexture> victims)
    {
        // Unity's overloaded equality makes this false once the component is destroyed, so a load
        // that finishes later touches nothing.
        if (this != null)
        {
            textureLoaded = true;
            CashedTexture = LocalTextureLoader.GetTextureFromVictims(victims, _image);
            _image.color = Color.white;
            _text.text = _banner.Text;
            _text.color = _banner.TextColor;
            _text.fontSize = _banner.FontSize;
            UpdateTextPosition();
            // Enabled when any action field is set.
            _button.enabled = _banner.isForSubscription || _banner.TradingItem != null || !string.IsNullOrEmpty(_banner.OpenUrl) || !string.IsNullOrEmpty(_banner.PackageAlias);
            // A failing LoadStop handler is logged rather than thrown back into the texture
            // loader's callback.
            try
            {
                if (LoadStop != null)
                {
                    LoadStop();
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>
    /// Anchors the label's left and bottom edges at the banner's TextPosition, given as pixel
    /// offsets from the parent's left and bottom.
    /// </summary>
    private void UpdateTextPosition()
    {
        _textTransform.leftAnchor.Set(0, _banner.TextPosition.x);
        _textTransform.bottomAnchor.Set(0, _banner.TextPosition.y);
        _textTransform.ResetAndUpdateAnchors();
        // A zero width or height means no field size was given. The label falls back to 90 by 24,
        // keeps its aspect from the width and uses font size 20, replacing the FontSize set just
        // before this call.
        if (_banner.TextFieldSize.x == 0 || _banner.TextFieldSize.y == 0)
        {
            _textTransform.width = 90;
            _textTransform.height = 24;
            _textTransform.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
            _text.fontSize = 20;
        }
        else
        {
            _textTransform.width = (int)_banner.TextFieldSize.x;
            _textTransform.height = (int)_banner.TextFieldSize.y;
        }
        _textTransform.Update();
    }

    private void OnBannerMode()
    {
        if (_banner != null)
        {
            switch (CurrentBannerMode)
            {
                case BANNER_MODE.BUY_SUBSCRIPTION:
                    UIManager.Instance.PucrhaseBanner(_banner.SubscriptionItemId);
                    break;
                case BANNER_MODE.BUY_ITEM:
                    UIManager.Instance.PurchaseRequired(_banner.TradingItem);
                    break;
                case BANNER_MODE.OPEN_URL:
                    Application.OpenURL(_banner.OpenUrl);
                    break;
                case BANNER_MODE.OPEN_PACKAGE:
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Entry point for the button click; it has no effect while _banner is null.
    /// </summary>
    public void BannerClicked()
    {
        OnBannerMode();
    }
}
