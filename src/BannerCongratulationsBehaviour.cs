/*
 * Shows a promotional banner whose image and tap link come from a server answer. Start runs the
 * request only when the static ShowBanner flag is set and no-ads has not been bought. The request
 * URL and display size come from DLC content and are kept in statics that CustomDialogBox also
 * reads. The XML answer sets the tap link and then the image URL, whose setter asks
 * LocalTextureLoader for the texture and can pass the same image to the quit dialog. When the
 * texture arrives, LocalTextureLoaded sizes the image widget to BannerSize.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using System.Xml;

public class BannerCongratulationsBehaviour : MonoBehaviour, IHaveTexture
{
    /// <summary>
    /// Read only in Start, so it must be set before this component starts.
    /// </summary>
    public static bool ShowBanner = false;

    [SerializeField]
    UITexture _image;

    bool textureLoaded = false;

    [SerializeField]
    CustomDialogBox dialogBox;

    Texture CashedTexture;
    UIWidget rootWidget;
    string redirectUrl = string.Empty;

    /// <summary>
    /// Static, so it is shared by every instance; OnDestroy resets it and BannerSize so a later
    /// banner starts without them.
    /// </summary>
    public static string url = string.Empty;
    public static Vector2 BannerSize = Vector2.zero;

    public bool IsTextureLoaded()
    {
        return textureLoaded;
    }

    /// <summary>
    /// Matches an answer shaped as root, then promotion, holding an interstitial element for the
    /// image URL and a click element for the link.
    /// </summary>
    [XmlRoot("root")]
    public class PromotionStorage
    {
        [XmlElement("promotion")]
        public Promotion promotion = new Promotion();
    }

    public class Promotion
    {
        [XmlElement("interstitial")]
        public string ImageUrl;

        [XmlElement("click")]
        public string click;
    }

    /// <summary>
    /// Write-only. A null or empty URL is ignored, so an answer without an interstitial element
    /// loads nothing.
    /// </summary>
    string _imageUrl { set 
    { 
        if (!string.IsNullOrEmpty(value))
        {
            LocalTextureLoader.RequestTexture(this, value, _image);
            if(FeatureManager.IsShowQuitDialog())
            {
                dialogBox.LoadBanner(value);
            }
        }
    }}

    public bool NeedShowBanner
    {
        get
        {
            // Both the loaded texture and the tap link are needed; either alone gives false.
            if(_image.mainTexture != null && !string.IsNullOrEmpty(redirectUrl))
            {
                return true;
            }
            else
            {
                return  false;
            }
        }
    }

    void Start()
    {
        rootWidget = this.GetComponent<UIWidget>();
        redirectUrl = string.Empty;

        if (ShowBanner && !AdsDestroyer.isNoAdsPurchased())
        {
            SendRequestToServer();
        }
    }

    void SendRequestToServer()
    {
        CongratulationsBanner banner = DLC.Content.GetCongratulationsBannerInfo("congratulations_mobpartner");
        url = banner.finalUrl;
        BannerSize = banner.BannerSize;

        // A failed size parse in CongratulationsBanner leaves an empty URL and a zero size, and
        // this check then skips the request.
        if (!string.IsNullOrEmpty(url) && BannerSize != Vector2.zero)
        {
            AdRequestHelper helper = new AdRequestHelper();
            helper.GetRequestFromServer(url, onDownloadFinish);
        }
    }

    void OnDestroy()
    {
        // Resetting the statics also means CustomDialogBox keeps its own size for any texture that
        // loads after this point.
        DestroyImmediate(CashedTexture);
        url = string.Empty;
        BannerSize = Vector2.zero;
    }

    #region IHaveTexture

    public void LocalTextureLoaded(List<UITexture> victims)
    {
        textureLoaded = true;
        CashedTexture = LocalTextureLoader.GetTextureFromVictims(victims, _image);
        _image.color = Color.white;
        UpdateBannerSize();
    }

    void UpdateBannerSize()
    {
        var imageMainComponent = _image.GetComponent<UIWidget>();
        // The cast truncates, so a width of 512.7 becomes 512.
        imageMainComponent.width = (int)BannerSize.x;
        imageMainComponent.height = (int)BannerSize.y;
        imageMainComponent.Update();
    }

    #endregion

    public void OnBannerButtonClick()
    {
        Application.OpenURL(redirectUrl);
    }

    /// <summary>
    /// The answer is a promotion: the banner image to load and the link a tap opens.
    /// </summary>
    void onDownloadFinish(string serverAnswer)
    {
        // Only InvalidOperationException is caught, which XmlSerializer throws for malformed XML;
        // other exceptions go to the caller.
        try
        {
            XmlSerializer serializer = new XmlSerializer(typeof(PromotionStorage));
            PromotionStorage storage = (PromotionStorage)serializer.Deserialize(XmlReader.Create(new System.IO.StringReader(serverAnswer)));
            // Set before the image URL, so the link is in place by the time the texture load can
            // make NeedShowBanner true.
            redirectUrl = storage.promotion.click;
            _imageUrl = storage.promotion.ImageUrl;
        }
        catch (System.InvalidOperationException e)
        {
            Debug.LogWarning("Promotion answer could not be read: " + e.Message);
        }
    }
}
