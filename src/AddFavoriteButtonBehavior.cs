/*
 * Keeps a package's favourite flag in step with a toggle and saves it. PackageClicked stores the
 * package code and sets the toggle from the stored flag. A later toggle change, while the widget
 * is visible and a code is set, starts a worker thread. The worker writes the flag, tracks it,
 * updates each PackageBehavior under the UI manager and, when favourites are being shown, rebuilds
 * the packages in the scene, then saves the content.
 */
using UnityEngine;
using DLC;
using System;
using System.Linq;
using UnityThreading;
using System.Collections.Generic;

public class AddFavoriteButtonBehavior : MonoBehaviour
{
    [SerializeField]
    private FilterButtonBehavior FavoriteButton;

    private UIToggle toggle;
    private AnimatedAlpha animatedAlpha;
    private string code = string.Empty;

    
    /// <summary>
    /// True while ContentSaverTask runs; a toggle change during that time starts no new worker.
    /// </summary>
    private bool isContentSaving = false;

    void Awake()
    {
        animatedAlpha = GetComponent<AnimatedAlpha>();
        toggle = GetComponent<UIToggle>();
    }

    public void onToggleValueChange()
    {
        // Saves only while the widget's alpha is above 0 and a package code has been set; before
        // any PackageClicked call the code is empty and nothing is saved.
        if (animatedAlpha.alpha > 0 && !string.IsNullOrEmpty(code))
            SaveContent();
    }

    public void PackageClicked(string code)
    {
        this.code = code;
        DLC.PictureSet pictureSet = DLC.Content.GetPictureSet(code);
        toggle.Set(pictureSet.PackageFavorite);
    }

    private void SaveContent()
    {
        if (!isContentSaving)
            UnityThreadHelper.CreateThread(ContentSaverTask);
    }

    private void ContentSaverTask(ActionThread thread)
    {
        isContentSaving = true;
        try
        {

            // Scene and component access is dispatched to the main thread, and the worker waits
            // for it before ContentLoader.Save runs, so the save holds the toggled value.
            UnityThreadHelper.Dispatcher.Dispatch(() =>
            {
                PictureSet picture = DLC.Content.GetPictureSet(code);
                picture.PackageFavorite = toggle.value;

                StatisticsLogger.TrackFavoritePackageToFlurry(picture.Alias, picture.PackageFavorite);

                List<PackageBehavior> list =
                    UIManager.Instance.GetComponentsInChildren<PackageBehavior>().ToList();
                foreach (var item in list)
                {
                    item.ChangePackageFavoriteState(picture.Alias, picture.PackageFavorite);
                }

                if (FavoriteButton.NeedShowPackage)
                {
                    PackageStateChanger.RebuildPackagesInScene();
                    // If PackageStateChanger reports that favourite mode should end, the filter
                    // button's sprite is set to an empty name.
                    if (PackageStateChanger.NeedDisableFavoriteMode())
                        FavoriteButton.ChangeSprite(string.Empty);
                }
            }).Wait();
            DLC.ContentLoader.Save();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        // Cleared after the catch, so a failed save still lets the next toggle change save again.
        isContentSaving = false;
    }
}
