/*
 * Filters the store's package tiles and sections by two independent flags, downloaded and
 * favorite, which combine into one current state. ChangePackagesState sets one flag. If no package
 * in DLC content matches the result, it clears that flag again and shows an info dialog. Otherwise
 * it walks every SectionBehaviour under UIManager and activates or hides packages and sections.
 * The flag dictionary must hold both keys before getCurrentState reads it, which FillDictionary
 * ensures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class PackageStateChanger
{
    #region FILTER_STATES
    public enum FILTERS_STATE { DOWNLODABLE, FAVORITE, BOTH_MODES, UNKNOWN };
    #endregion

    #region DELEGATES
    public delegate void FILTER_BUTTON(string message);
    #endregion

    #region PROPERTIES
    /// <summary>
    /// Only the DOWNLODABLE and FAVORITE keys are ever stored here; getCurrentState derives the
    /// combined state from them.
    /// </summary>
    private static Dictionary<FILTERS_STATE, bool> FiltersDictionary = new Dictionary<FILTERS_STATE, bool>();
    private static FILTERS_STATE CurrentFilterState = FILTERS_STATE.UNKNOWN;

    /// <summary>
    /// Combined delegate; ChangePackagesState adds the passed handler for the length of the call
    /// and removes it at the end.
    /// </summary>
    public static FILTER_BUTTON callback;

    #endregion

    #region PUBLIC_FUNCTIONS
    public static string DialogBoxMessage
    {
        get
        {
            switch (CurrentFilterState)
            {

                case FILTERS_STATE.DOWNLODABLE:
                    return "Sorry, you are not downloaded any package";

                case FILTERS_STATE.FAVORITE:
                    return "Sorry, you have not added any package to your favorite ones";

                case FILTERS_STATE.BOTH_MODES:
                    return "Sorry, you do not have any package downloaded and added to your favorite ones";

                default:
                    return string.Empty;
            }
        }
    }

    public static void FillDictionary()
    {
        // Adds the keys only when the dictionary is empty, so repeated calls keep the current
        // flags. After ClearFiltersDictionary, the next call resets both to false.
        if (FiltersDictionary.Count == 0)
        {
            FiltersDictionary.Add(FILTERS_STATE.DOWNLODABLE, false);
            FiltersDictionary.Add(FILTERS_STATE.FAVORITE, false);
        }
    }

    public static void ClearFiltersDictionary()
    {
        FiltersDictionary.Clear();
    }

    public static bool needShowDialogBox()
    {
        // Returns true when no package matches the current state, including when there are no
        // packages. Under UNKNOWN no case sets needShow, so it also returns true.
        bool needShow = false;
        var packages = DLC.Content.Instance.PictureSets.Values.ToList();

        foreach (var pack in packages)
        {
            switch (CurrentFilterState)
            {

                case FILTERS_STATE.BOTH_MODES:
                    needShow = pack.Status == DLC.PictureSetStatus.AVAILABLE && pack.PackageFavorite == true;
                    break;

                case FILTERS_STATE.DOWNLODABLE:
                    needShow = pack.Status == DLC.PictureSetStatus.AVAILABLE;
                    break;

                case FILTERS_STATE.FAVORITE:
                    needShow = pack.PackageFavorite == true;
                    break;
            }
            if (needShow)
                break;
        }
        return !needShow;
    }

    public static void ChangePackagesState(FILTERS_STATE state, bool needShowPackages, FILTER_BUTTON callback = null)
    {
        PackageStateChanger.callback += callback;
        try
        {
            FillDictionary();
            UpdateFiltersState(state, needShowPackages);

            // With every flag off the state is UNKNOWN, which skips the dialog and rebuilds with
            // everything shown.
            if (needShowDialogBox() && CurrentFilterState != FILTERS_STATE.UNKNOWN)
            {
                // Turns off only the flag for the filter just requested; the current state
                // follows once the dialog has its message.
                FiltersDictionary[state] = false;
                DialogBox.GeneratorBehaviour.CreateInfoDialogBox(DialogBoxMessage);
                // The state is recomputed after the flag reset. For example, with FAVORITE on and
                // DOWNLODABLE off, a DOWNLODABLE request that matches nothing returns the state to
                // FAVORITE.
                CurrentFilterState = getCurrentState();
                if (callback != null)
                    callback.Invoke(string.Empty);
                PackageStateChanger.callback -= callback;
            }
            else
            {
                RebuildPackagesInScene();
            }
        }
        catch (Exception ex)
        {
            // Exceptions are logged and not propagated; the handler removal below still runs.
            Debug.LogException(ex);
        }
        PackageStateChanger.callback -= callback;
    }

    public static void RebuildPackagesInScene()
    {
        // Passing true includes inactive sections, so sections hidden by an earlier filter are
        // found and can be shown again.
        List<SectionBehaviour> sectionsList = UIManager.Instance.GetComponentsInChildren<SectionBehaviour>(true).ToList();

        foreach (var section in sectionsList)
        {
            ChangePackagesActiveState(section);
        }

        PackageSelectorBuilder.instance.UpdatePackagesHolder();
    }
    #endregion

    #region PRIVATE_FUNCTIONS
    private static void UpdateFiltersState(FILTERS_STATE state, bool needShowPackages)
    {
        FiltersDictionary[state] = needShowPackages;
        CurrentFilterState = getCurrentState();
    }

    private static FILTERS_STATE getCurrentState()
    {
        // Example: DOWNLODABLE true with FAVORITE false gives DOWNLODABLE, and both false give
        // UNKNOWN. A missing key throws, so FillDictionary must have run first.
        if (FiltersDictionary[FILTERS_STATE.DOWNLODABLE] == true && FiltersDictionary[FILTERS_STATE.FAVORITE] == true)
        {
            return FILTERS_STATE.BOTH_MODES;
        }
        else if (FiltersDictionary[FILTERS_STATE.DOWNLODABLE] == true && FiltersDictionary[FILTERS_STATE.FAVORITE] == false)
        {
            return FILTERS_STATE.DOWNLODABLE;
        }
        else if (FiltersDictionary[FILTERS_STATE.DOWNLODABLE] == false && FiltersDictionary[FILTERS_STATE.FAVORITE] == true)
        {
            return FILTERS_STATE.FAVORITE;
        }
        else
        {
            return FILTERS_STATE.UNKNOWN;
        }
    }

    public static bool NeedDisableFavoriteMode()
    {
        // Only when no package is a favorite does it turn off the favorite filter, rebuild the
        // scene and return true; otherwise nothing changes.
        foreach (var package in DLC.Content.Instance.PictureSets.Values)
        {
            if (package.PackageFavorite == true)
            {
                return false;
            }

        }

        UpdateFiltersState(PackageStateChanger.FILTERS_STATE.FAVORITE, false);
        RebuildPackagesInScene();

        return true;
    }

    private static bool PassesFilter(bool isFavorite, bool isAvailable)
    {
        // UNKNOWN lets everything through, so with no filter every package stays active.
        switch (CurrentFilterState)
        {
            case FILTERS_STATE.BOTH_MODES:
                return isFavorite && isAvailable;

            case FILTERS_STATE.DOWNLODABLE:
                return isAvailable;

            case FILTERS_STATE.FAVORITE:
                return isFavorite;

            default:
                return true;
        }
    }

    private static void ChangePackagesActiveState(SectionBehaviour section)
    {
        if (section.ContentType == DLC.StoreSectionContentType.PACK_OF_PICTURES)
        {
            // Sections marked ShowInFilter are skipped here and keep their current active state.
            if (!section.ShowInFilter)
            {
                List<PackageBehavior> packages = section.itemsList.GetComponentsInChildren<PackageBehavior>(true).ToList();
                int maxSectionPackages = packages.Count;
                int disabledPackagesCount = 0;

                foreach (var package in packages)
                {
                    bool needSetActive = PassesFilter(package.PackageFavorite, package.isPackageAvailable);
                    if (needSetActive == false)
                        disabledPackagesCount++;

                    package.gameObject.SetActive(needSetActive);
                }

                // Only the daily bonus row holds tiles; any other section is judged from its
                // displayed sets.
                if (maxSectionPackages == 0 && section.StoreSection != null)
                {
                    // Only sets marked ShouldBeDisplayed count, and null entries are skipped.
                    List<DLC.PictureSet> sets = section.StoreSection.PictureSets.FindAll(set => set != null && set.ShouldBeDisplayed);
                    maxSectionPackages = sets.Count;
                    disabledPackagesCount = sets.Count(set => !PassesFilter(set.PackageFavorite, set.Status == DLC.PictureSetStatus.AVAILABLE));
                }

                // With no filter on every section shows; with one on, a section shows while one of
                // its packages passes it.
                bool needDisableSection = CurrentFilterState != FILTERS_STATE.UNKNOWN && disabledPackagesCount >= maxSectionPackages;
                // Example: three packages that all fail hide the section. A section with no
                // packages and no StoreSection also hides under any active filter, since 0 >= 0.
                section.gameObject.SetActive(!needDisableSection);
            }
        }

        else if (section.ContentType == DLC.StoreSectionContentType.BANNER)
        {
            // Under any active filter a banner shows only if marked ShowInFilter; with no filter
            // it always shows.
            switch (CurrentFilterState)
            {
                case FILTERS_STATE.DOWNLODABLE:
                case FILTERS_STATE.FAVORITE:
                case FILTERS_STATE.BOTH_MODES:
                    section.gameObject.SetActive(section.ShowInFilter);
                    break;

                case FILTERS_STATE.UNKNOWN:
                    section.gameObject.SetActive(true);
                    break;

            }
        }

        // Runs once for each section visited, after that section's active states change.
        PackageSelectorBuilder.instance.UpdateBoxColliders();
    }
    #endregion
}
