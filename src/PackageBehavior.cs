/*
 * A tile is bound to one PictureSet by SetPackageInfo and then kept current through messages that
 * carry an alias or a set. Each handler first checks that the alias matches its own set, so a
 * broadcast reaches every tile but changes only the matching ones. Cover files load through
 * LocalTextureLoader, which calls back LocalTextureLoaded; the texture taken there is destroyed
 * with the tile. While an archive downloads, Update copies the downloader's progress into the bar
 * until ArchiveProcessed applies the new status.
 */
using System.Collections.Generic;
using DLC;
using DLC.Downloader;
using UnityEngine;

/// <summary>
/// A package tile in the menu: the set's cover, name, favourite mark and status (download or
/// purchase icon, archive progress). A tap opens the pack through UIManager.
/// </summary>
public class PackageBehavior : MonoBehaviour, IHaveTexture
{
    public bool isChildMode;
    public bool isPackageMyimages;

    [SerializeField] private UITexture cover;
    [SerializeField] private UILabel packageName;
    [SerializeField] private UIWidget favoriteMark;
    [SerializeField] private PackageStatusBehaviour statusView;
    [SerializeField] private UIProgressBar downloadProgress;

    private PictureSet set;
    private bool textureLoaded;
    private bool downloading;
    private Texture cachedTexture;

    public bool PackageFavorite
    {
        get { return set != null && set.PackageFavorite; }
    }

    public bool isPackageAvailable
    {
        get { return set != null && set.Status == PictureSetStatus.AVAILABLE; }
    }

    void Awake()
    {
        // Fields left unset in the inspector are taken from the children, inactive ones included.
        if (cover == null) cover = GetComponentInChildren<UITexture>(true);
        if (packageName == null) packageName = GetComponentInChildren<UILabel>(true);
        if (statusView == null) statusView = GetComponentInChildren<PackageStatusBehaviour>(true);
        if (downloadProgress == null) downloadProgress = GetComponentInChildren<UIProgressBar>(true);
    }

    public void SetPackageInfo(PictureSet pictureSet)
    {
        set = pictureSet;
        name = "Package_" + pictureSet.Alias;
        if (packageName != null)
        {
            packageName.text = pictureSet.Name;
        }
        // Passing the set's own alias makes the alias check pass, so this only applies the saved
        // favourite flag and the mark's alpha.
        ChangePackageFavoriteState(pictureSet.Alias, pictureSet.PackageFavorite);
        UpdateStatusView();
        // My Images gets its cover from the builder; other sets load the cover file.
        if (!isPackageMyimages)
        {
            UpdateCoverSprite();
        }
    }

    public string getTexturePath()
    {
        // An empty path makes UpdateCoverSprite skip loading.
        return set != null ? set.CoverPath : string.Empty;
    }

    public void SetCoverImageTexture(Texture2D texture)
    {
        if (cover != null)
        {
            cover.mainTexture = texture;
        }
        textureLoaded = texture != null;
    }

    public void UpdateCoverSprite()
    {
        string path = getTexturePath();
        // Only an existing file is requested, so a set whose cover is not on disk yet keeps its
        // current texture until ArchiveProcessed asks again.
        if (cover != null && !string.IsNullOrEmpty(path) && System.IO.File.Exists(path))
        {
            LocalTextureLoader.RequestTexture(this, path, cover);
        }
    }

    public void LocalTextureLoaded(List<UITexture> victims)
    {
        textureLoaded = true;
        // Kept so that OnDestroy can destroy it together with the tile.
        cachedTexture = LocalTextureLoader.GetTextureFromVictims(victims, cover);
    }

    public bool IsTextureLoaded()
    {
        return textureLoaded;
    }

    public void ChangePackageFavoriteState(string alias, bool isFavorite)
    {
        if (set == null || alias != set.Alias)
        {
            return;
        }
        set.PackageFavorite = isFavorite;
        if (favoriteMark != null)
        {
            favoriteMark.alpha = isFavorite ? 1f : 0f;
        }
    }

    public void StartArchiveDownload(string alias)
    {
        if (set != null && alias == set.Alias)
        {
            downloading = true;
            UpdateStatusView();
        }
    }

    public void ArchiveProcessed(ContentLoaderEvent loaderEvent)
    {
        if (set != null && loaderEvent.Alias == set.Alias)
        {
            downloading = false;
            // The event's status replaces the set's own. The cover is requested again because the
            // archive may have brought its file.
            set.Status = loaderEvent.Status;
            UpdateStatusView();
            UpdateCoverSprite();
        }
    }

    /// <summary>
    /// Tells every tile of the set that its status changed.
    /// </summary>
    public static void _UpdatePackageStatus(PictureSet pictureSet)
    {
        // Sent by name through UIManager; DontRequireReceiver lets the message pass objects that
        // have no UpdatePackageStatus handler without an error.
        UIManager.TransmitMessage("UpdatePackageStatus", pictureSet, SendMessageOptions.DontRequireReceiver);
    }

    void UpdatePackageStatus(PictureSet pictureSet)
    {
        if (set != null && pictureSet != null && pictureSet.Alias == set.Alias)
        {
            // The incoming object replaces the stored one, so later reads of status, cost and
            // favourite see the new instance.
            set = pictureSet;
            UpdateStatusView();
        }
    }

    void PictureSetInfoUpdated(PictureSet pictureSet)
    {
        if (set != null && pictureSet != null && pictureSet.Alias == set.Alias)
        {
            SetPackageInfo(pictureSet);
        }
    }

    void UpdateStatusView()
    {
        if (statusView != null && set != null)
        {
            statusView.SetStatus(set);
            TradingItem item = set.TradingItem;
            // The cost shows only when the set has a trading item and can be purchased; otherwise
            // the label gets an empty string.
            statusView.SetCost(item != null && set.CouldBePurchased ? item.LocalizedCost : string.Empty);
        }
        if (downloadProgress != null)
        {
            downloadProgress.gameObject.SetActive(downloading);
        }
    }

    void Update()
    {
        if (downloading && downloadProgress != null)
        {
            // The bar shows MonoDownloader's single Progress value, not a separate value per set.
            downloadProgress.value = MonoDownloader.Instance.Progress;
        }
    }

    /// <summary>
    /// The builder asks the tile of this alias to open its pack.
    /// </summary>
    void PackageClicked(string alias)
    {
        if (set != null && alias == set.Alias && UIManager.Instance != null)
        {
            // This builder-driven route passes false, where a tap in OnClick passes true.
            UIManager.Instance.PackageWasClicked(alias, false);
        }
    }

    void OnClick()
    {
        if (set != null && UIManager.Instance != null)
        {
            UIManager.Instance.PackageWasClicked(set.Alias, true);
        }
    }

    void OnDestroy()
    {
        DestroyImmediate(cachedTexture);
    }
}
