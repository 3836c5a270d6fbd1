/*
 * Builds the puzzle package menu from store content and keeps its NGUI layout in step. On startup
 * it may wait for a content fetch, then UnlockMenuRoutine runs the build in a fixed order: store
 * sections and banners, the My Images package, the Started and Completed sets rebuilt from saved
 * games, and then the previously used section and package reopened by broadcast messages. The view
 * switches between the section list and a collection view by moving and refilling
 * packagesContainerSpecial and toggling SectionsContainer. Showcase and preview pages are built on
 * demand under pagesContainer and named "Page_" plus the set alias, and later GameObject.Find
 * calls rely on those names. The wait flags, the timer, the set counter and the static instance
 * are shared by these coroutines and public entry points.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using Ionic.Zlib;
using System;
using System.Collections.Generic;
using System.Linq;
using Tutorial;
using DLC;

/// <summary>
/// Menu component that owns the package containers, prefabs and tables. Awake publishes it through
/// the static instance so other components can reach it.
/// </summary>
public class PackageSelectorBuilder : MonoBehaviour
{
    [SerializeField]
    private UITable SpecialSectionWithHideToggle;
    [SerializeField]
    public UITable SectionsContainer;
    /// <summary>
    /// AddSetToRow flags any package created with an id equal to this value as the My Images
    /// package.
    /// </summary>
    private int MyImagesPackageId = 100;
    [SerializeField]
    private GameObject packagePrefab;
    [SerializeField]
    private Transform packagesContainerRegular;
    [SerializeField]
    private Transform packagesContainerSpecial;
    [SerializeField]
    private Transform packagesContainerOpenSection;
    [SerializeField]
    private Transform packagesContainerBanner;
    [SerializeField]
    private Transform sectionsContainer;
    [SerializeField]
    private GameObject BannersSliderLayout;
    [SerializeField]
    private GameObject previewPrefab;
    [SerializeField]
    private GameObject previewImagePrefab;
    [SerializeField]
    private GameObject pagePrefab;
    [SerializeField]
    private GameObject puzzleImagePrefab;
    [SerializeField]
    private UIWidget pagesContainer;
    [SerializeField]
    public Transform packageList;
    [SerializeField]
    private Sprite completedPackageBorderSprite;
    [SerializeField]
    private Sprite startedPackageBorderSprite;
    [SerializeField]
    private GameObject BannerSubscription;
    [SerializeField]
    private Texture2D MyImagesCover;
    /// <summary>
    /// Loaded in Awake. PreviewImageGameobject shows this texture instead of the cover for a hidden
    /// locked picture.
    /// </summary>
    private Texture2D gridLockedPicture;
    [SerializeField]
    private Sprite PackageBorder;
    /// <summary>
    /// These four prefabs are loaded from Resources in Awake and stay null until then, so the
    /// section-building methods must not run before Awake.
    /// </summary>
    private GameObject setSectionPrefab = null;
    private GameObject bannerSectionPrefab = null;
    private GameObject bannerPrefab = null;
    private GameObject OldSection = null;

    /// <summary>
    /// Running id source for AddSetToRow, incremented after each use. The shown code never resets
    /// it, so ids keep growing across rebuilds.
    /// </summary>
    private int _setsCreated = 0;
    public UIManager uiManager;
    private PackageBehavior MyImagesPackage;
    /// <summary>
    /// While this is non-null, CreateSet asks AddSetToRow to reuse these objects in order, and
    /// currentFakePackagePosition holds the next index to take.
    /// </summary>
    private GameObject[] fakePackages;
    private int currentFakePackagePosition;
    /// <summary>
    /// Assigned in Awake, so it points to the most recently awakened builder.
    /// </summary>
    public static PackageSelectorBuilder instance = null;
    public UIRoot root;
    /// <summary>
    /// Static, so it keeps its value while the app runs and lets OpenMyCollection auto-open the
    /// collection at most once.
    /// </summary>
    private static bool isMyCollectionWasOpened = false;
    /// <summary>
    /// Alias of the package that OpenSavedPackage opens on the very first launch.
    /// </summary>
    private const String DEFAULT_PACKAGE_TO_OPEN_ALIAS = "BrightColors";
    /// <summary>
    /// Updated to the items list of the most recently created section or banner section.
    /// </summary>
    private Transform lastSectionContainer;
    public bool isMyCollectionActive = false;
    public UITable allPackagesHolder;
    public UITable specialPackagesTable;
    public UITable regularPackagesTable;
    public UITable openSectionTable;
    public UITable BannersTable;
    public UIScrollView scroll;
    public Transform lastScrollPoint;
    public GameObject MyImagesPanel;
    /// <summary>
    /// Set in Awake when the content has expired and cleared by ContentUpdateFetched. Start and
    /// WaitForContentFetch read it to decide whether to unlock the menu now or wait.
    /// </summary>
    private bool _updateFetchIsInProgress = false;
    /// <summary>
    /// Caps the fetch wait at 5 seconds. UnlockMenuRoutine reuses it as a 0.5 second cap for
    /// pending texture loads.
    /// </summary>
    private float _waitingTimer = 5;
    [SerializeField]
    private GameObject BannersSetPrefab;
    [SerializeField]
    private GameObject MorePuzzlesButtonPrefab;
    [SerializeField]
    private GameObject MorePuzzleImagePrefab;

    /// <summary>
    /// Runs before Start, which reads the fetch flag set here. Awake also loads the prefabs and
    /// adapts the layout to the screen.
    /// </summary>
    private void Awake()
    {
        instance = this;
        this.uiManager = GetComponent<UIManager>();
        if(DLC.ContentLoader.IsExpired)
        {
            ContentLoader.Fetch();
            _updateFetchIsInProgress = true;
        }
        gridLockedPicture = Resources.Load("Textures/UI/locked_image_small") as Texture2D;
        setSectionPrefab = Resources.Load("Prefabs/OtherVariantSection") as GameObject;
        bannerSectionPrefab = Resources.Load("Prefabs/BannerSectionPrefab") as GameObject;
        bannerPrefab = Resources.Load("Prefabs/BannerPrefab") as GameObject;
        OldSection = Resources.Load("Prefabs/SectionPrefab") as GameObject;
        Vector2 aspect = AspectRatio.GetAspectRatio(Screen.width, Screen.height);
        // On a 4:3 screen the open section grid uses three columns.
        if (aspect == new Vector2(4, 3))
        {
            openSectionTable.columns = 3;
        }

        changeScreenSize();

        // Same helper check as changeScreenSize: on those screens the package holder is also
        // shifted to a fixed local position.
        if (ScreenSizeHelper.NeedChangeScreenSize())
        {
            this.allPackagesHolder.transform.localPosition = new Vector2(10, 250);
        }
    }
	// Use this for initialization
	void Start ()
	{
        // New sections start out in the regular container until CreateSections or CreateBanners
        // replaces this.
        lastSectionContainer = packagesContainerRegular.transform;
        currentFakePackagePosition = 0;
        // Without a pending fetch the menu builds at once. Otherwise the loading screen covers the
        // wait for ContentUpdateFetched or the timeout.
        if (!_updateFetchIsInProgress)
        {
            UnlockMenu();
        }
        else
        {
            LoadingScreen.Instance.ShowLoadingScreenImmediately();
            StartCoroutine(WaitForContentFetch());
        }
	}

    /// <summary>
    /// Polls once per frame until the 5 second timer runs out or the fetch finishes; at 60 fps that
    /// is about 300 frames. It unlocks only when the fetch is still pending, because
    /// ContentUpdateFetched clears the flag and unlocks by itself, so the menu is not built twice
    /// on that path.
    /// </summary>
    private IEnumerator WaitForContentFetch()
    {
        while (_waitingTimer > 0 && _updateFetchIsInProgress)
        {
            _waitingTimer -= Time.deltaTime;
            yield return null;
        }
        if (_updateFetchIsInProgress)
        {
            UnlockMenu();
        }
    }

    /// <summary>
    /// Clears the flag first so a running WaitForContentFetch exits without unlocking. If this
    /// arrives after the timeout already unlocked the menu, the menu is built again, and
    /// CreateSections destroys the old sections first.
    /// </summary>
    public void ContentUpdateFetched()
    {
        _updateFetchIsInProgress = false;
        UnlockMenu();
    }

    private void UnlockMenu()
    {
        StartCoroutine(UnlockMenuRoutine());
    }

    /// <summary>
    /// Waits up to 0.5 seconds for LocalTextureLoader requests to drain, then builds the menu.
    /// Order matters: sections exist before the special packages and the My Images row are added,
    /// and OpenMyCollection sets LastOpenSection before OpenSavedPackage reads it. Both layout
    /// steps run after all objects are created.
    /// </summary>
    private IEnumerator UnlockMenuRoutine()
    {
        _waitingTimer = 0.5f;
        while (_waitingTimer > 0 && LocalTextureLoader.ActiveRequests > 0)
        {
            _waitingTimer -= Time.deltaTime;
            yield return null;
        }
        LoadingScreen.Instance.ShowLoadingScreenImmediately();
        // Where a back button exists, the menu returns to its name menu before the rebuild.
        var backButton = GetComponentInChildren<BackButtonBehavior>();
        if (backButton != null)
            backButton.ClickNameMenu();
        SectionsContainer.gameObject.SetActive(true);
        CreateSections();
        DestroySpecialPackages();
        MyImagesGallery.CreateMyImagesPackage();
        CreateSpecialPackages();
        TutorialController.ChangeTutorialMode();
        AddMyImagesPackageToRow();
        // The collection is shown fully opaque, and the special container stays hidden until the
        // collection view is opened.
        UIManager.Instance.MyCollection.SetActive(true);
        UIManager.Instance.MyCollection.GetComponent<AnimatedAlpha>().alpha = 1f;
        packagesContainerSpecial.gameObject.SetActive(false);
        uiManager.UpdatePackageStorage();
        OpenMyCollection();
        OpenSavedPackage();
        // The ad banner appears only when no subscription is active.
        if (!SubscriptionItem.IsPurchasedActive)
        { 
            ManagerAdMob.ShowBanner();
        }
        // The 0.1 second delay and the 0.2 second scroll reset give the newly added objects time
        // to settle before layout is measured.
        UpdateSectionsTable(true);
        StartCoroutine(ResetScrollPosition());
        ShowDaylyBonusBanner();
        yield return new WaitForSeconds(1.5f);
    }

    /// <summary>
    /// Asks the bonus banner under the UI manager, if there is one, to show itself.
    /// </summary>
    private void ShowDaylyBonusBanner()
    {
        var bonusBanner = uiManager.GetComponentInChildren<DaylyBonusBanner>();
        if (bonusBanner != null)
            bonusBanner.ShowBonusBanner();

    }

    /// <summary>
    /// True only when the collection has not been auto-opened in this run, PreviousLevelLoaded is
    /// -1, and no subscription is active. It marks the collection as the last open section, which
    /// OpenSavedPackage then turns into an "OpenSpecial" broadcast.
    /// </summary>
    private void OpenMyCollection()
    {
        var shouldOpenMyCollection =
            !PackageSelectorBuilder.isMyCollectionWasOpened
            && BackButtonHelper.PreviousLevelLoaded == -1
               && !SubscriptionItem.IsPurchasedActive;
        Debug.Log("OPEN MY COLLECTION !!!!!!!!!!!!!!1  = " + shouldOpenMyCollection);
        if (shouldOpenMyCollection)
        {
            Content.LastOpenSection = MyCollectionBehavior.NameSection;
            PackageSelectorBuilder.isMyCollectionWasOpened = true;
        }
    }

    /// <summary>
    /// On the first launch, when the setting is false, it picks the default alias, stores the
    /// setting, and selects "Free Puzzles" unless the collection was auto-opened. Otherwise it
    /// picks the set of the last used picture. Example: first launch with a subscription gives
    /// OpenSectionWithCheck("Free Puzzles") and then PackageClicked("BrightColors").
    /// DontRequireReceiver keeps Unity from logging an error when no component handles a message.
    /// </summary>
    private void OpenSavedPackage()
    {
        string packageToOpenAlias = string.Empty;
        if (!SettingsManager.GetBoolean(SettingsManager.IS_APP_ALREADY_RUNNING, false))
        {
            packageToOpenAlias = DEFAULT_PACKAGE_TO_OPEN_ALIAS;
            SettingsManager.SetBoolean(SettingsManager.IS_APP_ALREADY_RUNNING, true);
            if (!isMyCollectionWasOpened)
            {
                Content.LastOpenSection = "Free Puzzles";
            }
        }
        else if (Content.LastUsed != null)
        {
            packageToOpenAlias = Content.LastUsed.PictureSetAlias;
        }
        if (!string.IsNullOrEmpty(Content.LastOpenSection) && Content.LastOpenSection == MyCollectionBehavior.NameSection)
        {
            gameObject.BroadcastMessage("OpenSpecial", SendMessageOptions.DontRequireReceiver);
        }
        else if (!string.IsNullOrEmpty(Content.LastOpenSection))
        {
            packageList.BroadcastMessage("OpenSectionWithCheck", Content.LastOpenSection, SendMessageOptions.DontRequireReceiver);
        }

        if (!String.IsNullOrEmpty(packageToOpenAlias))
        {
            packageList.BroadcastMessage("PackageClicked", packageToOpenAlias, SendMessageOptions.DontRequireReceiver);
        }
    }
    /// <summary>
    /// Fixes the UIRoot height at 600 and rescales it when the helper asks for a screen change.
    /// </summary>
    private void changeScreenSize()
    {
        if (ScreenSizeHelper.NeedChangeScreenSize())
        {
            root.manualHeight = 600;
            root.UpdateScale(true);
        }

    }
    /// <summary>
    /// Only the exact, case-sensitive string "true" forwards the gallery result to MyImagesGallery.
    /// </summary>
    public void IsImageFromGalleryChosen(string Sucsess)
    {
        if (Sucsess.Equals("true"))
        {
            MyImagesGallery.Instance.IsImageFromGalleryChosen();
        }
    }
    /// <summary>
    /// Adds a section under the hide-toggle table, strips its toggle and placeholder packages, and
    /// fills it with the My Images package. DestroyImmediate is used because Destroy is deferred to
    /// the end of the frame, and Reposition would still count those children.
    /// </summary>
    private void AddMyImagesPackageToRow()
    {
        GameObject sectionItem = NGUITools.AddChild(SpecialSectionWithHideToggle.gameObject, setSectionPrefab);
        if (sectionItem != null)
        {
            Destroy(sectionItem.GetComponentInChildren<UIToggle>().gameObject);
            UIGrid packageGrid = sectionItem.GetComponentInChildren<UIGrid>();
            foreach (Transform child in packageGrid.transform)
            {
                DestroyImmediate(child.gameObject);
            }
            // Passing MyImagesPackageId makes AddSetToRow flag this package as My Images.
            MyImagesPackage = AddSetToRow(MyImagesPackageId, Content.MyImages, packageGrid.transform, false);
            MyImagesPackage.SetCoverImageTexture(MyImagesCover);
            packageGrid.Reposition();
        }
    }
    /// <summary>
    /// Runs only when at least one save exists; with no saves the existing Started and Completed
    /// sets are left untouched. Each save's picture is looked up by package code and image index,
    /// and saves with no matching picture are skipped. Example: three saves, one of them completed,
    /// give one picture in Completed and two in Started.
    /// </summary>
    public void CreateSpecialPackages()
    {

        SavedGameFile[] savedGames = SaveGameManager.LoadSavedGamesList().ToArray();
        if (savedGames.Length > 0)
        {
            Content.Started = new PictureSet(Content.StartedAlias, PictureSetType.STARTED);
            Content.Completed = new PictureSet(Content.CompletedAlias, PictureSetType.COMPLETED);

            foreach (SavedGameFile savefile in savedGames)
            {
                Picture picture = Content.GetPictureByAliasAndIndex(savefile.packageCode, savefile.image);
                if (picture != null)
                {
                    // Pictures from the My Images package are always treated as free.
                    if (savefile.packageCode.Equals(Content.MyImages.Alias))
                    {
                        picture.IsStrictlyFree = true;
                    }

                    if (savefile.completed)
                    {
                        picture.SetStatus(savefile.difficulty, PictureStatusState.COMPLETED);
                        Content.Completed.AddPicture(picture);
                    }
                    else
                    {
                        picture.SetStatus(savefile.difficulty, PictureStatusState.STARTED);
                        Content.Started.AddPicture(picture);
                    }
                    // Created on demand so SetRotationState has a dictionary to write into.
                    if (picture.PieceRotation == null)
                    {
                        picture.PieceRotation = new SerializableDictionary<int, bool>();
                    }
                    picture.SetRotationState(savefile.difficulty, savefile.rotation);
                }
            }
        }
    }
    /// <summary>
    /// PICTURE_SET maps to the set section prefab and every other type maps to the banner section
    /// prefab.
    /// </summary>
    private GameObject getSectionPrefabBySectionType(StoreSectionContentType type)
    {
        return type == StoreSectionContentType.PICTURE_SET ? setSectionPrefab : bannerSectionPrefab;
    }
    private void DestroySpecialPackages()
    {
        // Destroy is deferred, so these objects stay until the end of the frame.
        PackageBehavior[] packageItems = packagesContainerSpecial.GetComponentsInChildren<PackageBehavior>();
        foreach (var item in packageItems)
        {
            Destroy(item.gameObject);
        }
    }
    /// <summary>
    /// Removes banner sections and relays out the tables. It does not create new banners.
    /// </summary>
    public void UpdateBanners()
    {
        DestroyBanners();
        UpdateSectionsTable();
    }
    /// <summary>
    /// Fills the collection view. It clears the open section table, adds My Images first, then at
    /// most one displayed set from the first bonus section, then every AVAILABLE displayed set from
    /// the other sections. The created list skips aliases already added, so a set listed in two
    /// sections appears once. A "more puzzles" button follows when there is more than one store
    /// section.
    /// </summary>
    public void CreateDownloaded()
    {
        foreach (Transform child in openSectionTable.transform)
        {
            Destroy(child.gameObject);
        }
        PackageBehavior packageItem = AddSetToRow(MyImagesPackageId, Content.MyImages, packagesContainerSpecial.transform, false);
        packageItem.SetCoverImageTexture(MyImagesCover);
        List<StoreSection> storeSections = DLC.Content.Instance.StoreSections.Values.ToList();
        List<string> created =
            new List<string>();
        /*
         * check if has a least one bonus section
         */
        StoreSection section = storeSections.Find(sectionItem => sectionItem.BonusSection);
        if (section != null)
        {
            foreach (PictureSet set in section.PictureSets)
            {
                if (set != null && set.ShouldBeDisplayed)
                {
                    created.Add(set.Alias);
                    AddSetToRow(_setsCreated++, set, packagesContainerSpecial, false);
                    // Only the first displayed set of the bonus section is added.
                    break;
                }
            }
        }

        foreach (StoreSection storeSection in storeSections)
        {
            if (!storeSection.BonusSection)
            {
                foreach (PictureSet set in storeSection.PictureSets)
                {
                    if (set != null && set.Status == PictureSetStatus.AVAILABLE && set.ShouldBeDisplayed && !created.Contains(set.Alias))
                    {
                        created.Add(set.Alias);
                        AddSetToRow(_setsCreated++, set, packagesContainerSpecial, false);
                    }
                }

            }
        }
        if (storeSections.Count > 1)
        {
            NGUITools.AddChild(packagesContainerSpecial.gameObject, MorePuzzlesButtonPrefab);
        }
        created.Clear();
    }
    private void DestroyBanners()
    {
        // Collects sections under the UI manager and destroys every one whose content type is not
        // PICTURE_SET.
        var uisections = UIManager.Instance.GetComponentsInChildren<SectionBehaviour>().ToList();
        foreach (var item in uisections)
        {
            if (item.ContentType != StoreSectionContentType.PICTURE_SET)
            {
                Destroy(item.gameObject);
            }
        }
    }
    /// <summary>
    /// Acts only on BANNERS_SET sections marked as needing a section; every other type is ignored.
    /// The new section becomes the first child of the slider layout and takes the section's UI
    /// object name, which IsBannerExists matches by name.
    /// </summary>
    private void CreateBanners(StoreSection section)
    {
        if (section.ContentType == StoreSectionContentType.BANNERS_SET && section.needCreateSection)
        {
            GameObject prefab = getSectionPrefabBySectionType(section.ContentType);
            GameObject sectionObject = NGUITools.AddChild(BannersSliderLayout, prefab);
            sectionObject.transform.SetSiblingIndex(0);
            sectionObject.name = section.SectionUIObjectName;
            SectionBehaviour uiSection = sectionObject.GetComponent<SectionBehaviour>();
            BannerLayout bannerLayout = new BannerLayout(bannerPrefab);
            bannerLayout.UpdateBannerSetPrefab(BannersSetPrefab);
            bannerLayout.CreateBanners(uiSection, section);
            lastSectionContainer = uiSection.itemsList;
        }
    }
    /// <summary>
    /// Linear search by GameObject name over the sections under SectionsContainer.
    /// </summary>
    private bool IsBannerExists(string sectionBannerName)
    {
        var sections = SectionsContainer.GetComponentsInChildren<SectionBehaviour>();
        foreach (var sectionObj in sections)
        {
            if (sectionObj.gameObject.name.Equals(sectionBannerName))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Rebuilds every section from the store content. It sorts with StoreSection's own ordering,
    /// destroys every existing SectionBehaviour including inactive ones (the true argument), then
    /// creates picture-set sections or hands other types to CreateBanners. Old sections are
    /// destroyed with Destroy, so they remain until the end of the frame.
    /// </summary>
    public void CreateSections()
    {
        Content.Instance.RemovePreCompiledContentFromInstance();
        List<StoreSection> storeSections = Content.Instance.StoreSections.Values.ToList();
        storeSections.Sort();

        List<SectionBehaviour> sectionBehaviours = uiManager.GetComponentsInChildren<SectionBehaviour>(true).ToList();
        if (sectionBehaviours != null)
        {
            foreach (SectionBehaviour section in sectionBehaviours)
            {
                Destroy(section.gameObject);
            }
        }

        foreach (StoreSection storeSection in storeSections)
        {
            if (storeSection.ContentType == StoreSectionContentType.PICTURE_SET)
            {
                GameObject prefab = getSectionPrefabBySectionType(storeSection.ContentType);
                GameObject sectionObject = NGUITools.AddChild(packagesContainerRegular.gameObject, prefab);
                if (sectionObject != null)
                {
                    SectionBehaviour uiSection = sectionObject.GetComponent<SectionBehaviour>();
                    uiSection.SetSectionProperties(storeSection, packagePrefab, storeSection.ContentType);
                    // For a bonus section, the grid's contents are replaced with its first
                    // displayed daily bonus set, created with id 0.
                    if (storeSection.BonusSection)
                    {
                        foreach (PictureSet set in storeSection.PictureSets)
                        {
                            if (set != null && set.ShouldBeDisplayed && set.DailyBonus)
                            {
                                UIGrid packageGrid = uiSection.packageGrid;
                                foreach (Transform child in packageGrid.transform)
                                {
                                    DestroyImmediate(child.gameObject);
                                }
                                AddSetToRow(0, set, packageGrid.transform, false);
                                packageGrid.Reposition();
                                break;
                            }
                        }
                    }
                    // With worldPositionStays set to false the section keeps its local layout.
                    // Sections with HideToggle move into the hide-toggle table.
                    sectionObject.transform.SetParent(storeSection.HideToggle ? SpecialSectionWithHideToggle.transform : packagesContainerRegular, false);

                    lastSectionContainer = uiSection.itemsList;
                }
            }
            else
            {
                CreateBanners(storeSection);
            }
        }
    }
    /// <summary>
    /// Enters the collection view. isMyCollectionActive is set first because showcase pages built
    /// later read it to decide whether to add the "more puzzles" tile.
    /// </summary>
    public void CreateContainsSpecialSection()
    {
        this.isMyCollectionActive = true;
        BackButtonBehavior.isBackMenu = true;
        UpdateSpecialSection();

    }
    /// <summary>
    /// Hides the current page, fades the back button out, moves the special container under the
    /// banner container, refills it and hides the section list. The loading screen closes only when
    /// all textures of the banner container have loaded and the screen is visible.
    /// </summary>
    private void UpdateSpecialSection()
    {
        UIManager.Instance.HidePage();
        BackButtonBehavior backButton = GetComponentInChildren<BackButtonBehavior>();
        backButton.alphaChange(0);
        packagesContainerSpecial.gameObject.SetActive(true);
        packagesContainerSpecial.transform.SetParent(packagesContainerBanner.gameObject.transform, false);
        CreateDownloaded();
        SectionsContainer.gameObject.SetActive(false);

        UpdateSectionsTable();
        UIManager.Instance.AnimatedMyCollection = 0;
        UpdateBoxColliders();
        if (packagesContainerBanner.GetComponent<TexturesLoadedChecker>().AllTexturesLoaded && LoadingScreen.isVisible)
        {
            LoadingScreen.Instance.DisableLoadingScreen();
        }
    }
    public void UpdateSpecialPackagesPosition()
    {
        packagesContainerSpecial.transform.SetParent(packagesContainerRegular, false);
    }
    /// <summary>
    /// Leaves the collection view by destroying the special and open section children and showing
    /// the section list again. The special container is not moved back to its earlier parent here.
    /// </summary>
    public void BackInSection()
    {
        foreach (Transform child in packagesContainerSpecial)
        {
            Destroy(child.gameObject);
        }
        foreach (Transform child in packagesContainerOpenSection)
        {
            Destroy(child.gameObject);
        }
        this.isMyCollectionActive = false;
        packagesContainerSpecial.gameObject.SetActive(false);
        SectionsContainer.gameObject.SetActive(true);
        UpdateSectionsTable(false);
        UIManager.Instance.AnimatedMyCollection = 1;
        UpdateBoxColliders();
        if (regularPackagesTable.GetComponent<TexturesLoadedChecker>().AllTexturesLoaded && LoadingScreen.isVisible)
        {
            LoadingScreen.Instance.DisableLoadingScreen();
        }
    }
    /// <summary>
    /// Re-enables every BoxCollider on active objects under sectionsContainer;
    /// GetComponentsInChildren without true skips inactive ones.
    /// </summary>
    public void UpdateBoxColliders()
    {
        var colliders = sectionsContainer.GetComponentsInChildren<BoxCollider>().ToList();
        if (colliders != null)
        {
            foreach (Collider c in colliders)
            {
                c.enabled = true;
            }
        }
    }
    /// <summary>
    /// Repositions every grid, inactive ones included, before the tables so the tables measure the
    /// updated grid sizes. Banner texts are off during the layout, and lastScrollPoint is moved to
    /// the last sibling so it stays below all content.
    /// </summary>
    public void UpdatePackagesHolder()
    {
        UIGrid[] grids = allPackagesHolder.GetComponentsInChildren<UIGrid>(true);
        foreach (UIGrid grid in grids)
        {
            grid.Reposition();
        }
        DisableBannerText(true);
        lastScrollPoint.SetAsLastSibling();
        specialPackagesTable.Reposition();
        allPackagesHolder.Reposition();
        regularPackagesTable.Reposition();
        openSectionTable.Reposition();
        BannersTable.Reposition();
        DisableBannerText(false);
        scroll.ResetPosition();
    }
    public void UpdateSectionsTable(bool waitUpdate = false)
    {
        StartCoroutine(UpdateTableCoroutine(waitUpdate));
    }
    /// <summary>
    /// Toggles every active UILabel named "Banner Text" under this object. Any exception is
    /// swallowed, so a failure leaves the labels as they were.
    /// </summary>
    private void DisableBannerText(bool needDisable)
    {
        try
        {
            UILabel[] labels = this.gameObject.GetComponentsInChildren<UILabel>();
            foreach (var label in labels)
            {
                if (label.gameObject.name.Equals("Banner Text"))
                {
                    label.enabled = !needDisable;
                }
            }
        }
        catch { }
    }

    /// <summary>
    /// Relays out the same tables as UpdatePackagesHolder, plus the hide-toggle table and
    /// SectionsContainer, but not the grids. allPackagesHolder is repositioned again 0.2 seconds
    /// later, after its child tables have settled.
    /// </summary>
    private IEnumerator UpdateTableCoroutine(bool waitUpdate = false)
    {
        if (waitUpdate)
        {
            yield return new WaitForSeconds(0.1f);
        }
        DisableBannerText(true);
        lastScrollPoint.SetAsLastSibling();
        specialPackagesTable.Reposition();
        SpecialSectionWithHideToggle.Reposition();
        allPackagesHolder.Reposition();
        regularPackagesTable.Reposition();
        SectionsContainer.Reposition();
        openSectionTable.Reposition();
        BannersTable.Reposition();
        DisableBannerText(false);
        scroll.ResetPosition();
        yield return new WaitForSeconds(0.2f);
        allPackagesHolder.Reposition();

    }

    private IEnumerator ResetScrollPosition()
    {
        yield return new WaitForSeconds(0.2f);
        scroll.ResetPosition();
    }

    /// <summary>
    /// Only PICTURE_SET sections produce packages, and each displayed set goes into the open
    /// section container. The loading screen closes only when that container's textures have all
    /// loaded.
    /// </summary>
    public void CreatePackages(SectionBehaviour uiSection, StoreSection section)
    {

        if (section.ContentType != StoreSectionContentType.PICTURE_SET)
        {
            return;
        }
        List<PictureSet> pictureSets = section.PictureSets;
        foreach (PictureSet pictureSet in pictureSets)
        {
            if (pictureSet != null && pictureSet.ShouldBeDisplayed)
            {
                AddSetToRow(_setsCreated++, pictureSet, packagesContainerOpenSection, false);
            }
        }
        if (packagesContainerOpenSection.GetComponent<TexturesLoadedChecker>().AllTexturesLoaded && LoadingScreen.isVisible)
        {
            LoadingScreen.Instance.DisableLoadingScreen();
        }
    }

    /// <summary>
    /// Adds the set named by the loader event to the regular container, unless it should not be
    /// displayed.
    /// </summary>
    public void CreateSet(ContentLoaderEvent loaderEvent)
    {
        PictureSet pictureSet = Content.GetPictureSet(loaderEvent.Alias);
        if (!pictureSet.ShouldBeDisplayed)
        {
            return;
        }
        if (fakePackages != null)
        {
            AddSetToRow(_setsCreated++, pictureSet, packagesContainerRegular, true);
        }
        else
        {
            if (pictureSet != null)
            {
                AddSetToRow(_setsCreated++, pictureSet, packagesContainerRegular, false);
            }
        }
    }

    /// <summary>
    /// Takes the next fake package while any remain and enables its button. Otherwise it
    /// instantiates packagePrefab under row, which is also the fallback in fake mode once the array
    /// is used up. The set's status is refreshed before it is shown, and the open section table is
    /// repositioned on every call.
    /// </summary>
    private PackageBehavior AddSetToRow(int id, PictureSet set, Transform row, bool isPackageFake)
    {
        GameObject package = null;

        if (isPackageFake && fakePackages.Length > currentFakePackagePosition)
        {
            package = fakePackages[currentFakePackagePosition];
            package.GetComponent<UIButton>().enabled = true;
            currentFakePackagePosition++;
        }
        else
        {
            package = NGUITools.AddChild(row.gameObject, packagePrefab);
        }
        PackageBehavior packageItem = package.GetComponent<PackageBehavior>();
        packageItem.isChildMode = set.isPackageChild;
        if (id == MyImagesPackageId)
            packageItem.GetComponent<PackageBehavior>().isPackageMyimages = true;

        set.UpdateStatus();
        packageItem.SetPackageInfo(set);
        openSectionTable.Reposition();
        return packageItem;
    }
    /// <summary>
    /// Returns null for an empty code or when no active page under pagesContainer has that code.
    /// Otherwise it returns the first match.
    /// </summary>
    public PageBehaviour getPageByCode(string code)
    {
        if (!string.IsNullOrEmpty(code))
        {
            PageBehaviour[] pages = pagesContainer.gameObject.GetComponentsInChildren<PageBehaviour>();
            foreach (PageBehaviour page in pages)
            {
                if (page.code == code)
                    return page;
            }
            return null;
        }
        return null;
    }
    public GameObject CreatePage<T>(string alias)
    {
        return CreatePage<T>(Content.GetPictureSet(alias));
    }
    /// <summary>
    /// Dispatches on T: a showcase page is flagged as My Images when the alias matches, a preview
    /// page is built outside grid mode, and any other type gives null.
    /// </summary>
    public GameObject CreatePage<T>(PictureSet pictureSet)
    {
        return typeof(T) == typeof(ShowcasePageBehaviour) ? CreateShowcase(pictureSet, pictureSet.Alias == Content.MyImages.Alias) :
               (typeof(T) == typeof(PreviewPageBehaviour) ? CreatePreview(pictureSet, false) : null);
    }

    /// <summary>
    /// The page name "Page_" plus the alias lets GameObject.Find reach its scroller by path. Image
    /// indices start at 1, so an AvailableSize of 3 adds images 1, 2 and 3 and sets a listener for
    /// 3.
    /// </summary>
    private GameObject CreateShowcase(PictureSet pictureSet, bool isPackageMyImages)
    {
        GameObject page = NGUITools.AddChild(pagesContainer.cachedGameObject, pagePrefab);
        page.name = "Page_" + pictureSet.Alias;
        ShowcasePageBehaviour pageBehaviour = page.GetComponent<ShowcasePageBehaviour>();

        GameObject pageScroller = GameObject.Find(page.name + "/Page Scroller/Page Scroller Content");
        pageBehaviour.SetPageInfo(pictureSet.Alias);
        pageBehaviour.isMyImagesPackageActive = isPackageMyImages;

        int _imageCount = pictureSet.AvailableSize;
        if (pictureSet != null && _imageCount > 0)
        {
            pageBehaviour.SetListener(_imageCount, uiManager.gameObject);
            for (int i = 0; i < _imageCount; i++)
            {
                Picture picture = pictureSet.GetAvailablePicture(i);
                addImgToScene(pictureSet.Alias, picture, pageScroller, i + 1);
            }
        }
        AddMorePuzzlesPrefabToScene(pictureSet, pageScroller);
        return page;
    }

    /// <summary>
    /// Each preview image gets a UIDragScrollView so that dragging it scrolls the page. In grid
    /// mode SetPageInfo is skipped, and no purchase button is added.
    /// </summary>
    public GameObject CreatePreview(PictureSet pictureSet, bool isPreviewGrid)
    {
        GameObject page = NGUITools.AddChild(pagesContainer.cachedGameObject, previewPrefab);
        page.name = "Page_" + pictureSet.Alias;
        PreviewPageBehaviour pageBehaviour = page.GetComponent<PreviewPageBehaviour>();
        GameObject pageScroller = GameObject.Find(page.name + "/Preview Scroller/Preview Scroller Content");
        UIScrollView scroller = GameObject.Find(page.name + "/Preview Scroller").GetComponent<UIScrollView>();
        if (!isPreviewGrid)
        {
            pageBehaviour.SetPageInfo(pictureSet.Alias);
        }
        pageBehaviour.Description = pictureSet.Description;
        for (int i = 0; i < pictureSet.AvailableSize; i++)
        {
            GameObject img = PreviewImageGameobject(pageScroller, pictureSet.GetAvailablePicture(i), i + 1, pictureSet.HideLocked);
            UIDragScrollView drag = img.AddComponent<UIDragScrollView>();
            drag.scrollView = scroller;
            // The PAID marker is shown on strictly free pictures of a paid, purchasable set unless
            // the paid status is suppressed.
            if ((pictureSet.IsPaid && pictureSet.CouldBePurchased && pictureSet.GetAvailablePicture(i).IsStrictlyFree) && !pictureSet.SuppressStatusPaid)
            {
                img.SendMessage("ShowMarker", (int)marker.PAID, SendMessageOptions.DontRequireReceiver);
            }
            // When a paid, purchasable set has no free pictures, a click on any image starts a
            // purchase.
            if (!isPreviewGrid && pictureSet.IsPaid && pictureSet.CouldBePurchased && !pictureSet.HasFreePictures)
            {
                RequeredPurchaseOnImage(img);
            }
        }

        return page;
    }
    /// <summary>
    /// The added button tweens the image widget, and its click calls the static purchase method.
    /// </summary>
    private void RequeredPurchaseOnImage(GameObject img)
    {
        UIButton btn = img.AddComponent<UIButton>();
        btn.tweenTarget = img.GetComponent<PreviewImageBehaviour>().image.cachedGameObject;
        btn.onClick.Add(new EventDelegate(() =>
        {
            PurchaseButtonBehaviour._Purchase();
        }));
    }
    /// <summary>
    /// The real cover is shown unless locked pictures are hidden and this one is not free. A paid
    /// set that cannot be purchased still shows its covers. Since &amp;&amp; binds tighter than ||,
    /// a hidden, non-free picture in a paid, purchasable set gets the locked texture.
    /// </summary>
    private GameObject PreviewImageGameobject(GameObject parent, Picture picture, int position, bool hideLocked = false)
    {
        GameObject img = NGUITools.AddChild(parent, previewImagePrefab);
        PreviewImageBehaviour previewImg = img.GetComponent<PreviewImageBehaviour>();
        if (!hideLocked || picture.IsFree || hideLocked && picture.PictureSet.IsPaid && !picture.PictureSet.CouldBePurchased)
        {
            previewImg.SetImageInfo(position, picture.CoverPath);
        }
        else
        {
            previewImg.SetImageInfo(position, gridLockedPicture);
        }
        // The collider is resized after the image info is set, so it matches the widget.
        img.GetComponent<UIWidget>().ResizeCollider();
        return img;
    }

    /// <summary>
    /// When My Images was empty, the buttons panel animation plays. The new picture is free, is
    /// added to the showcase page, and is appended to an open preview page at position Size, so the
    /// fourth image gets position 4. A fully transparent active page is made visible again.
    /// </summary>
    public void addImageToMyImagesPackage(int index, string CoverPath)
    {
        if (Content.MyImages.Size == 0)
        {
            GetComponent<Animation>().Play("ShowButtonsPanel");
        }
        Picture newPicture = new Picture(Content.MyImages.Alias, index);
        newPicture.IsStrictlyFree = true;
        Content.MyImages.AddPicture(newPicture);
        Content.MyImages.UpdatePicturesAvailability();
        addMyImageToScene(Content.MyImages.Alias, newPicture);
        uiManager.previewPageHelper.UpdatePreviewPage();
        if (uiManager.previewPageHelper.GetPreviewPageParent() != null)
        {
            uiManager.previewPageHelper.AddImage(
                PreviewImageGameobject(uiManager.previewPageHelper.GetPreviewPageParent(), newPicture, Content.MyImages.Size));
        }

        AnimatedAlpha panel = uiManager.ActivePage.GetComponent<AnimatedAlpha>();
        if (panel != null && panel.alpha == 0)
            panel.alpha = 1;


    }

    /// <summary>
    /// Requires the My Images showcase page to exist, because it is found by its "Page_" name. The
    /// new image's index is the current size, and the grid and snap info are refreshed for that
    /// count.
    /// </summary>
    private void addMyImageToScene(string PackageCode, Picture picture)
    {
        GameObject page = GameObject.Find("Page_" + Content.MyImages.Alias);
        ShowcasePageBehaviour pageBehaviour = page.GetComponent<ShowcasePageBehaviour>();
        GameObject pageScroller = GameObject.Find(page.name + "/Page Scroller/Page Scroller Content");
        // The first image gives the page its listener.
        if (Content.MyImages.Size == 1)
        {
            pageBehaviour.SetListener(Content.MyImages.Size, uiManager.gameObject);
        }
        addImgToScene(PackageCode, picture, pageScroller, Content.MyImages.Size);
        pageBehaviour.RepositionPackageGrid();
        pageBehaviour.scrollSnap.UpdateTextureManager();
        pageBehaviour.scrollSnap.UpdateSnapinfo(Content.MyImages.Size);
    }

    /// <summary>
    /// The "more puzzles" tile is added only in the collection view, without an active
    /// subscription, and for sets that are neither daily bonus nor purchasable.
    /// </summary>
    private void AddMorePuzzlesPrefabToScene(PictureSet set, GameObject pageScroller)
    {
        if (set != null && pageScroller != null && !set.DailyBonus && !set.CouldBePurchased
            && !SubscriptionItem.IsPurchasedActive && isMyCollectionActive)
        {
            NGUITools.AddChild(pageScroller, MorePuzzleImagePrefab);
        }

    }
    /// <summary>
    /// A null picture is skipped. The dynamic texture flag follows the same rule as
    /// PreviewImageGameobject, and the marker follows the same rule as the PAID marker on previews.
    /// </summary>
    private void addImgToScene(string PackageCode, Picture picture, GameObject pageScroller, int index)
    {
        if (picture != null)
        {
            GameObject img = NGUITools.AddChild(pageScroller, puzzleImagePrefab);
            ImageBehavior imageBehaviour = img.GetComponent<ImageBehavior>();
            PictureSet set = Content.GetPictureSet(picture.PictureSetAlias);
            bool hasMarker = set.CouldBePurchased && picture.IsStrictlyFree && set.IsPaid && !set.SuppressStatusPaid;
            imageBehaviour.isChildMode = set.isPackageChild;
            imageBehaviour.IsTextureDynamic = !set.HideLocked || picture.IsFree || set.HideLocked && set.IsPaid && !set.CouldBePurchased;
            imageBehaviour.SetImageInfo(PackageCode, index, 0, picture.SpritePath, hasMarker);
            imageBehaviour.Description = picture.Description;
        }
    }
    /// <summary>
    /// Stops any wait, unlock or layout coroutine this component started.
    /// </summary>
    void OnDestroy()
    {
        StopAllCoroutines();
    }
}
