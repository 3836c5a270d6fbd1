/*
 * Manages a preview page for the active picture set, built once through PackageSelectorBuilder,
 * whose thumbnails each get a UIButton that closes the preview and jumps the horizontal scroller
 * to that image. The shared flag needShowPreviewPage decides which animations
 * ShowOrHidePreviewWindow plays and is then inverted, and changePreviewPageAlpha also flips it.
 * CreatePreviewPage must run first, since toggling and updating check the fields it sets.
 */
using System;
using DLC;
using UnityEngine;

public class PreviewPageHelper : IDisposable
{
    GameObject previewPage;
    GameObject ShowcasePage;
    public bool needShowPreviewPage = true;
    bool disposed = false;
    Transform PreviewPageParent;
    bool isMyImagesPackageActive;

    public PreviewPageHelper(bool isMyImagesPackageActive)
    {
        this.isMyImagesPackageActive = isMyImagesPackageActive;
        this.needShowPreviewPage = true;
        DisablePreviewButton();
    }

    public void CreatePreviewPage()
    {
        // Later calls reuse the page; a destroyed GameObject compares equal to null in Unity, so
        // the page would be rebuilt.
        if (previewPage == null)
        {

            PictureSet activeSet = Content.GetActivePictureSet();
            previewPage = PackageSelectorBuilder.instance.CreatePreview(activeSet, true);
            previewPage.name = "Preview_" + activeSet.Alias;
            // Found by name; if no "Page_" object exists, ShowOrHidePreviewWindow and
            // DestroyPreviewPage do nothing.
            ShowcasePage = GameObject.Find("Page_" + activeSet.Alias);

            PreviewPageParent = previewPage.transform.Find("Preview Scroller/Preview Scroller Content").transform;
            foreach (Transform image in PreviewPageParent)
            {
                AddButtonComponent(image.gameObject);
            }
        }
    }

    void DisablePreviewButton()
    {
        bool needShowPreviewButton = true;
        // Example: AvailableSize 0 or 1 hides the preview button, 2 shows it.
        if (Content.GetActivePictureSet().AvailableSize <= 1)
            needShowPreviewButton = false;

        UIManager.Instance.PreviewButton.Active(needShowPreviewButton);
    }

    public void UpdatePreviewPage()
    {
        if (PreviewPageParent != null)
        {
            // Only children lacking a UIButton get one, so repeated updates attach no duplicate
            // click handlers.
            foreach (Transform image in PreviewPageParent)
            {
                UIButton UIButtonComponent = image.gameObject.GetComponent<UIButton>();

                if (UIButtonComponent == null)
                    AddButtonComponent(image.gameObject);
            }
            // Flags the grid to lay out its children again, for instance after images were added.
            PreviewPageParent.GetComponent<UIGrid>().repositionNow = true;
        }
    }

    void AddButtonComponent(GameObject PreviewImage)
    {
        // Expects a PreviewImageBehaviour on each image; its image widget becomes the tween target
        // so press feedback shows on the picture.
        PreviewImageBehaviour previewImageBehaviour = PreviewImage.GetComponent<PreviewImageBehaviour>();
        UIButton button = PreviewImage.AddComponent<UIButton>();
        button.tweenTarget = previewImageBehaviour.image.cachedGameObject;
        // Runs while the preview is open, so the toggle closes it; the sprites are reset to "show
        // preview".
        button.onClick.Add(new EventDelegate(() =>
        {
            LoadingScreen.Instance.ShowLoadingScreenImmediately();
            ShowOrHidePreviewWindow();
            UIManager.Instance.GetComponentInChildren<ScrollHorizontalSnap>().JumpToScreen(previewImageBehaviour.imageId);
            UIManager.Instance.PreviewButton.changeButtonSprites(false);
            LoadingScreen.Instance.DisableLoadingScreen();
        }));
    }

    public void ShowOrHidePreviewWindow()
    {
        if (previewPage != null && ShowcasePage != null)
        {
            // Showing hides the options panel and showcase and shows the preview; inverting the
            // flag afterwards makes the next call reverse every animation.
            UIManager.Instance.GetComponent<Animation>().Play(needShowPreviewPage ? "HideImageOptionsPanel" : "ShowImageOptionsPanel");
            previewPage.GetComponent<Animation>().Play(needShowPreviewPage ? "ShowPage" : "HidePage");
            ShowcasePage.GetComponent<Animation>().Play(needShowPreviewPage ? "HidePage" : "ShowPage");
            if (isMyImagesPackageActive)
                UIManager.Instance.PlayMyImagesAnimation(needShowPreviewPage ? "HideGalleryButtons" : "ShowGalleryButtons");
            needShowPreviewPage = !needShowPreviewPage;
        }
    }

    public GameObject GetPreviewPageParent()
    {
        if (PreviewPageParent != null)
            return PreviewPageParent.gameObject;
        return null;
    }

    public void AddImage(GameObject img)
    {
        AddButtonComponent(img);
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    public void changePreviewPageAlpha()
    {
        if (previewPage != null)
        {
            AnimatedAlpha currentAlpha = previewPage.GetComponent<AnimatedAlpha>();
            // Only an exactly opaque page is hidden, and the flag flips so the next toggle matches
            // the now invisible page.
            if (currentAlpha.alpha == 1f)
            {
                currentAlpha.alpha = 0f;
                needShowPreviewPage = !needShowPreviewPage;
            }
        }
    }

    public void DestroyPreviewPage()
    {
        if (previewPage != null && ShowcasePage != null)
        {
            previewPage.gameObject.GetComponent<PreviewPageBehaviour>().destroyPreviewPage();
        }
    }

    // Protected implementation of Dispose pattern.
    protected virtual void Dispose(bool disposing)
    {
        // Repeated calls return early; disposing only sets this flag.
        if (disposed)
            return;

        disposed = true;
    }
}
