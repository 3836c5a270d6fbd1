/*
 * Quit-dialog banner whose texture is requested through LoadBanner, which
 * BannerCongratulationsBehaviour calls with its image URL. The panel is hidden at Start. When the
 * texture loads, it is sized from the shared BannerSize and NeedShowBanner turns true.
 * ShowDialogBox and HideDialogBox only change the panel alpha. GoHome starts the coroutine that
 * loads the previous scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class CustomDialogBox : MonoBehaviour, IHaveTexture
{
    [SerializeField]
    UITexture dialoxBoxTexture;
    [SerializeField]
    UIWidget _buttonsWidget;

    bool textureLoaded = false;
    UIPanel panel;
    bool _needShowBanner = false;

    Texture CashedTexture;

    void Start()
    {
        panel = GetComponent<UIPanel>();

        HideDialogBox();
    }

    public bool NeedShowBanner
    {
        get
        {
            // Turns true only once LocalTextureLoaded has run.
            return _needShowBanner && dialoxBoxTexture != null;
        }
    }

    #region IHaveTexture

    public void LocalTextureLoaded(List<UITexture> victims)
    {
        textureLoaded = true;
        CashedTexture = LocalTextureLoader.GetTextureFromVictims(victims, dialoxBoxTexture);
        dialoxBoxTexture.color = Color.white;
        UpdateBannerSize();
        _needShowBanner = true;
    }

    public bool IsTextureLoaded()
    {
        return textureLoaded;
    }

    #endregion

    public void LoadBanner(string url)
    {
        LocalTextureLoader.RequestTexture(this, url, dialoxBoxTexture);
    }

    void UpdateBannerSize()
    {
        var bannerSize = BannerCongratulationsBehaviour.BannerSize;
        // A zero size, which is the case after the congratulations banner is destroyed or its
        // parse fails, keeps the widget's own size.
        if (bannerSize != Vector2.zero)
        {
            var imageMainComponent = dialoxBoxTexture.GetComponent<UIWidget>();
            imageMainComponent.width = (int)bannerSize.x;
            imageMainComponent.height = (int)bannerSize.y;
            imageMainComponent.Update();
        }
    }

    public void HideDialogBox()
    {
        // Uses the panel fetched in Start, so these calls need Start to have run.
        panel.alpha = 0; 
    }

    public void ShowDialogBox()
    {
        panel.alpha = 1;
    }

    public void GoHome()
    {
        StartCoroutine(GoHomeHelper.LoadPreviousScene());
    }

    void OnDestroy()
    {
        DestroyImmediate(CashedTexture);
    }
}
