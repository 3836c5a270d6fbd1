using System.Linq;
using DLC;
using UnityEngine;
using Xunit;

/// <summary>
/// The objects the menu level's scene holds, and the prefabs its builder instantiates, put in place
/// as the engine would load them. Animation events do not run in the stand-in: PageShown and
/// PageHidden send the ones the page animations end with.
/// </summary>
public sealed class MenuScene
{
    public UIManager UI;
    public PackageSelectorBuilder Builder;
    public GameButtonsBehavior GameButtons;
    public NewGameButtonBehavior NewGame, Continue;
    public GameObject PurchaseButton;
    public RotationSlider Rotation;
    public UIToggle Favorite;
    public FilterButtonBehavior FavoriteFilter, DownloadedFilter;
    public PuzzleDifficultySlider Difficulty;
    public SettingsHolderBehaviour Settings;
    public GameObject InterceptorContainer;

    /// <summary>
    /// Makes a named object; when active is false it is switched off before it is parented, and
    /// SetParent with false keeps its local position, rotation and scale rather than its world
    /// ones. A null parent leaves it at the scene root.
    /// </summary>
    static GameObject Node(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        if (!active) go.SetActive(false);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Adds T to a new active node and returns the component, so callers reach the object through
    /// gameObject.
    /// </summary>
    static T Node<T>(string name, Transform parent) where T : Component
    {
        return Node(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// Templates are inactive root objects, so the components added while a prefab is assembled do
    /// not wake before Engine.MakePrefab turns them into a prefab.
    /// </summary>
    static GameObject Template(string name)
    {
        return Node(name, null, false);
    }

    /// <summary>Puts the menu level's objects in place whenever the game loads it.</summary>
    public static MenuScene OnMenuLevel()
    {
        // The lambda captures this one instance, so each load of level 1 rebuilds into it and
        // overwrites its fields; loads of other levels do nothing. Setting LevelLoader replaces
        // whatever loader was set before.
        var scene = new MenuScene();
        Engine.LevelLoader = (level, name) => { if (level == 1) scene.Build(); };
        return scene;
    }

    void Build()
    {
        UIRoot root = Node<UIRoot>("UI Root", null);
        Transform r = root.transform;
        InterceptorContainer = Node("UI controlls", r);
        Node<UIPanel>("Loading Screen", r).gameObject.AddComponent<LoadingScreen>();
        GameObject preloader = Node("Preloader", r);
        preloader.tag = "Preloader";
        preloader.AddComponent<Animation>();
        preloader.AddComponent<PreloaderBehavior>();

        // The UI object starts inactive, so UIManager and the builder are wired before they wake
        // at the end of Build.
        GameObject ui = Node("UI", r, false);
        ui.AddComponent<Animation>();
        UI = ui.AddComponent<UIManager>();
        // The builder is read from the UI object after UIManager is added, not added here, so that
        // object must already carry one at this point.
        Builder = ui.GetComponent<PackageSelectorBuilder>();
        Builder.uiManager = UI;
        Builder.root = root;
        // The children wake first, so their Start runs before the builder's, as the scene's execution order has it.
        GameObject staging = Node("Staging", r);
        Node("My Collection", staging.transform).AddComponent<AnimatedAlpha>().gameObject.AddComponent<MyCollectionBehavior>();
        GameObject back = Node("Back Button", staging.transform);
        back.AddComponent<BackButtonBehavior>().alpha = back.AddComponent<AnimatedAlpha>();
        Node<UI2DSprite>("Top Panel", staging.transform).gameObject.AddComponent<TopPanelBackgroundManager>();
        Node<UIWidget>("Banner Puzzles", staging.transform).gameObject.AddComponent<BannerPuzzlesBehavior>();
        Settings = Node<UIWidget>("Settings", staging.transform).gameObject.AddComponent<SettingsHolderBehaviour>();
        Node<UIWidget>("Daily Bonus", staging.transform).gameObject.AddComponent<DaylyBonusBanner>();
        Node("Gallery", staging.transform).AddComponent<MyImagesGallery>();

        // The package lists.
        UIScrollView scroll = Node<UIPanel>("Packages", staging.transform).gameObject.AddComponent<UIScrollView>();
        // Holder sits in the scroll view. Sections holds the regular table and the special
        // sections table, while the special packages, open section and banners tables sit directly
        // under the holder. Only the four package tables get a TexturesLoadedChecker.
        UITable holder = Node<UITable>("All Packages", scroll.transform);
        UITable sections = Node<UITable>("Sections", holder.transform);
        UITable regular = Node<UITable>("Regular", sections.transform);
        regular.gameObject.AddComponent<TexturesLoadedChecker>();
        UITable hideToggle = Node<UITable>("Special Sections", sections.transform);
        UITable special = Node<UITable>("Special Packages", holder.transform);
        special.gameObject.AddComponent<TexturesLoadedChecker>();
        UITable open = Node<UITable>("Open Section", holder.transform);
        open.gameObject.AddComponent<TexturesLoadedChecker>();
        UITable banners = Node<UITable>("Banners", holder.transform);
        banners.gameObject.AddComponent<TexturesLoadedChecker>();
        Builder.allPackagesHolder = holder;
        Builder.SectionsContainer = sections;
        Builder.regularPackagesTable = regular;
        Builder.specialPackagesTable = special;
        Builder.openSectionTable = open;
        Builder.BannersTable = banners;
        Builder.scroll = scroll;
        Builder.lastScrollPoint = Node("Last Scroll Point", holder.transform).transform;
        Builder.packageList = scroll.transform;
        Builder.MyImagesPanel = Node<UIWidget>("My Images Panel", staging.transform).gameObject;
        // Fields without a public setter are given by name as strings, so each name must match the
        // builder's field exactly.
        EngineTest.SetField(Builder, "SpecialSectionWithHideToggle", hideToggle);
        EngineTest.SetField(Builder, "packagesContainerRegular", regular.transform);
        EngineTest.SetField(Builder, "packagesContainerSpecial", special.transform);
        EngineTest.SetField(Builder, "packagesContainerOpenSection", open.transform);
        EngineTest.SetField(Builder, "packagesContainerBanner", banners.transform);
        EngineTest.SetField(Builder, "sectionsContainer", sections.transform);
        EngineTest.SetField(Builder, "BannersSliderLayout", Node("Banners Slider", staging.transform));
        EngineTest.SetField(Builder, "pagesContainer", Node<UIWidget>("Pages", staging.transform));
        EngineTest.SetField(Builder, "MyImagesCover", new Texture2D(2, 2));
        EngineTest.SetField(Builder, "packagePrefab", PackagePrefab());
        EngineTest.SetField(Builder, "pagePrefab", PagePrefab());
        EngineTest.SetField(Builder, "puzzleImagePrefab", ImagePrefab());
        EngineTest.SetField(Builder, "previewPrefab", PreviewPrefab());
        EngineTest.SetField(Builder, "previewImagePrefab", PreviewImagePrefab());
        // The More Puzzles prefabs are bare templates with no components.
        EngineTest.SetField(Builder, "MorePuzzlesButtonPrefab", Engine.MakePrefab(Template("More Puzzles")));
        EngineTest.SetField(Builder, "MorePuzzleImagePrefab", Engine.MakePrefab(Template("More Puzzles Image")));
        // These three prefabs are registered under resource paths instead of being assigned to the
        // builder.
        Resources.Register("Prefabs/OtherVariantSection", SectionPrefab());
        Resources.Register("Prefabs/InterceptContainer", InterceptorPrefab());
        Resources.Register("Prefabs/Offer", OfferPrefab());

        // The open pack's favourite toggle and the two filter buttons.
        Favorite = Node<UIToggle>("Favorite", staging.transform);
        Favorite.gameObject.AddComponent<AnimatedAlpha>();
        AddFavoriteButtonBehavior favoriteButton = Favorite.gameObject.AddComponent<AddFavoriteButtonBehavior>();
        EventDelegate.Add(Favorite.onChange, favoriteButton.onToggleValueChange);
        FavoriteFilter = FilterButton("Favorite Filter", staging.transform, PackageStateChanger.FILTERS_STATE.FAVORITE);
        DownloadedFilter = FilterButton("Downloaded Filter", staging.transform, PackageStateChanger.FILTERS_STATE.DOWNLODABLE);
        EngineTest.SetField(favoriteButton, "FavoriteButton", FavoriteFilter);

        // The showcase's buttons and sliders.
        GameButtons = Node("Game Buttons", staging.transform).AddComponent<GameButtonsBehavior>();
        NewGame = Node<RectTransform>("New Game", GameButtons.transform).gameObject.AddComponent<NewGameButtonBehavior>();
        Continue = Node<RectTransform>("Continue", GameButtons.transform).gameObject.AddComponent<NewGameButtonBehavior>();
        // Each button's private mRectTransform is set to the RectTransform it was created with.
        // One Image serves as both its active and inactive image, so a state change never swaps
        // the picture.
        foreach (NewGameButtonBehavior button in new[] { NewGame, Continue })
        {
            EngineTest.SetField(button, "mRectTransform", button.GetComponent<RectTransform>());
            button.inactiveImage = button.gameObject.AddComponent<UnityEngine.UI.Image>();
            button.activeImage = button.inactiveImage;
        }
        PurchaseButton = Node("Purchase", GameButtons.transform);
        UISlider rotationSlider = Node<UISlider>("Rotation", GameButtons.transform);
        // Two steps make the rotation slider snap to 0 or 1, off or on; the rotation test sets it
        // to 1f.
        rotationSlider.numberOfSteps = 2;
        rotationSlider.thumb = Node<UISprite>("Thumb", rotationSlider.transform).transform;
        Rotation = rotationSlider.gameObject.AddComponent<RotationSlider>();
        EngineTest.SetField(GameButtons, "newGameButton", NewGame);
        EngineTest.SetField(GameButtons, "continueButton", Continue);
        EngineTest.SetField(GameButtons, "purchaseButton", PurchaseButton);
        EngineTest.SetField(GameButtons, "rotationSlider", Rotation);
        // UIManager reaches the game buttons only through this private field.
        EngineTest.SetField(UI, "gameButtonsHelper", GameButtons);

        // Difficulty is built inactive directly under the UI object, not in staging. It therefore
        // stays off when the UI object activates and wakes only at the end of Build, after its
        // slider and number toggles exist.
        GameObject difficulty = Node("Difficulty", ui.transform, false);
        Difficulty = difficulty.AddComponent<PuzzleDifficultySlider>();
        UISlider slider = Node<UISlider>("Slider", difficulty.transform);
        slider.foregroundWidget = Node<UI2DSprite>("Foreground", slider.transform);
        Difficulty.slider = slider;
        GameObject tablet = Node("Tablet Numbers", difficulty.transform);
        // One toggle per mode, from 0 to TotalModes minus 1. For example, i = 0 gives "Number 0"
        // with mode 0. The shared NGUI group 7 lets only one of them be checked at a time, and
        // each has a "Selected" child with its own AnimatedAlpha.
        for (int i = 0; i < GameState.TotalModes; i++)
        {
            UIToggle number = Node<UIToggle>("Number " + i, tablet.transform);
            number.group = 7;
            number.gameObject.AddComponent<UILabel>();
            number.gameObject.AddComponent<ModeToggleBehavior>().mode = i;
            Node("Selected", number.transform).AddComponent<AnimatedAlpha>();
        }
        EngineTest.SetField(Difficulty, "TabletNumbersHolder", tablet);
        EngineTest.SetField(Difficulty, "PhoneNumbersHolder", Node("Phone Numbers", difficulty.transform));
        EngineTest.SetField(Difficulty, "iconCompleted", Node<UI2DSprite>("Completed", difficulty.transform));
        EngineTest.SetField(Difficulty, "iconSaved", Node<UI2DSprite>("Saved", difficulty.transform));
        EngineTest.SetField(Difficulty, "SliderForeground", slider.foregroundWidget);

        ArrowController arrows = Node("Arrows", staging.transform).AddComponent<ArrowController>();
        EngineTest.SetField(arrows, "leftArrow", Node("Left", arrows.transform));
        EngineTest.SetField(arrows, "rightArrow", Node("Right", arrows.transform));
        EngineTest.SetField(UI, "_arrowController", arrows);
        EngineTest.SetField(UI, "fullscreen", Node("Full Screen", staging.transform));
        EngineTest.SetField(UI, "imgOptionsPanelAlpha", Node("Image Options", staging.transform).AddComponent<AnimatedAlpha>());
        UI.PreviewButton = Node<UIButton>("Preview Button", staging.transform).gameObject.AddComponent<PreviewButtonBehavior>();
        EngineTest.SetField(UI.PreviewButton, "ShowPreviewSprites", new Sprite[2]);
        EngineTest.SetField(UI.PreviewButton, "ClosePreviewSprites", new Sprite[2]);
        // The music buttons sit under an inactive "Inactive" node, so they stay off even after the
        // UI object is activated.
        UI.musicPlayer = Node("Music Buttons", Node("Inactive", ui.transform, false).transform).AddComponent<MusicButtonBehaviourNGUI>();

        // ToArray takes a copy of the children first, since reparenting while enumerating would
        // change staging's child list. The empty staging node is then destroyed at once, so
        // nothing is left behind under the root.
        foreach (Transform child in staging.transform.Cast<Transform>().ToArray()) child.SetParent(ui.transform, false);
        Object.DestroyImmediate(staging);
        // UI wakes first with all its children in place, then the difficulty slider under it.
        ui.SetActive(true);
        difficulty.SetActive(true);
    }

    /// <summary>
    /// Gives a filter button its pressed-state child and the filter mode it toggles.
    /// </summary>
    static FilterButtonBehavior FilterButton(string name, Transform parent, PackageStateChanger.FILTERS_STATE mode)
    {
        FilterButtonBehavior filter = Node<FilterButtonBehavior>(name, parent);
        EngineTest.SetField(filter, "ButtonPressed", Node(name + " Pressed", filter.transform));
        EngineTest.SetField(filter, "FilterMode", mode);
        return filter;
    }

    /// <summary>
    /// A package tile with a collider and button for taps, a cover, a name and a status child whose
    /// download, purchase and cost parts are set by name. PackageBehavior is added last, after its
    /// children exist.
    /// </summary>
    static GameObject PackagePrefab()
    {
        GameObject t = Template("Package");
        t.AddComponent<UIWidget>();
        t.AddComponent<BoxCollider>();
        t.AddComponent<UIButton>();
        Node<UITexture>("Cover", t.transform);
        Node<UILabel>("Name", t.transform);
        PackageStatusBehaviour status = Node<PackageStatusBehaviour>("Status", t.transform);
        EngineTest.SetField(status, "downloadableIcon", Node<UIWidget>("Download Icon", status.transform));
        EngineTest.SetField(status, "purchasableIcon", Node<UIWidget>("Purchase Icon", status.transform));
        EngineTest.SetField(status, "costText", Node<UILabel>("Cost", status.transform));
        t.AddComponent<PackageBehavior>();
        return Engine.MakePrefab(t);
    }

    /// <summary>
    /// A section with a toggle whose on and off sprites are children of the toggle, a grid for its
    /// items, name labels and a texture, all referenced from SectionBehaviour.
    /// </summary>
    static GameObject SectionPrefab()
    {
        GameObject t = Template("Section");
        t.AddComponent<UIWidget>();
        UIToggle toggle = Node<UIToggle>("Toggle", t.transform);
        Transform items = Node<UIWidget>("Items", t.transform).transform;
        items.gameObject.AddComponent<UIGrid>();
        SectionBehaviour section = t.AddComponent<SectionBehaviour>();
        section.itemsList = items;
        section.sectionName = Node<UILabel>("Name", t.transform);
        section.downName = Node<UILabel>("Down Name", t.transform);
        section.textureSection = Node<UITexture>("Texture", t.transform);
        EngineTest.SetField(section, "sectionToggle", toggle);
        EngineTest.SetField(section, "graphicOn", Node<UI2DSprite>("On", toggle.transform));
        EngineTest.SetField(section, "graphicOff", Node<UI2DSprite>("Off", toggle.transform));
        return Engine.MakePrefab(t);
    }

    /// <summary>
    /// The size catcher watches the banners table as its Victim and carries its own widget and
    /// collider as Target and Collider. The interceptor gets the banners, the catcher and the
    /// default label and button by name.
    /// </summary>
    static GameObject InterceptorPrefab()
    {
        GameObject t = Template("Intercept Container");
        t.AddComponent<UIWidget>();
        Transform banners = Node<UITable>("Banners", t.transform).transform;
        SizeCatcher catcher = Node<SizeCatcher>("Size", t.transform);
        catcher.Victim = banners;
        catcher.Target = catcher.gameObject.AddComponent<UIWidget>();
        catcher.Collider = catcher.gameObject.AddComponent<BoxCollider>();
        InterceptorBehaviour interceptor = t.AddComponent<InterceptorBehaviour>();
        EngineTest.SetField(interceptor, "_bannerContainer", banners);
        EngineTest.SetField(interceptor, "_catcher", catcher);
        EngineTest.SetField(interceptor, "_defaultLabel", Node<UILabel>("Default Label", t.transform));
        EngineTest.SetField(interceptor, "_defaultButtonObject", Node("Default Button", t.transform));
        return Engine.MakePrefab(t);
    }

    /// <summary>
    /// The offer's buy and unlock buttons start inactive.
    /// </summary>
    static GameObject OfferPrefab()
    {
        GameObject t = Template("Offer");
        t.AddComponent<UIWidget>();
        OfferBehaviour offer = t.AddComponent<OfferBehaviour>();
        EngineTest.SetField(offer, "_text", Node<UILabel>("Text", t.transform));
        EngineTest.SetField(offer, "_buyButton", Node("Buy", t.transform, false));
        EngineTest.SetField(offer, "_unlockButton", Node("Unlock", t.transform, false));
        return Engine.MakePrefab(t);
    }

    /// <summary>
    /// A page holds a scroll panel whose grid centres on a child. The snap component on the
    /// scroller is given the grid, and the page references both the snap and the grid.
    /// </summary>
    static GameObject PagePrefab()
    {
        GameObject t = Template("Page");
        t.AddComponent<UIWidget>();
        t.AddComponent<AnimatedAlpha>();
        t.AddComponent<Animation>();
        UIScrollView scroller = Node<UIPanel>("Page Scroller", t.transform).gameObject.AddComponent<UIScrollView>();
        UIGrid grid = Node<UIGrid>("Page Scroller Content", scroller.transform);
        grid.gameObject.AddComponent<UICenterOnChild>();
        ScrollHorizontalSnap snap = scroller.gameObject.AddComponent<ScrollHorizontalSnap>();
        EngineTest.SetField(snap, "packagesGrid", grid);
        ShowcasePageBehaviour page = t.AddComponent<ShowcasePageBehaviour>();
        page.scrollSnap = snap;
        page.grid = grid;
        return Engine.MakePrefab(t);
    }

    /// <summary>
    /// Each picture can be dragged to scroll its page, and its horizontal movement is tied to its
    /// ImageBehavior.
    /// </summary>
    static GameObject ImagePrefab()
    {
        GameObject t = Template("PuzzleImagePrefab");
        t.AddComponent<UIWidget>();
        ImageBehavior image = t.AddComponent<ImageBehavior>();
        image.IsTextureDynamic = true;
        EngineTest.SetField(image, "_image", Node<UITexture>("Image", t.transform));
        EngineTest.SetField(image, "LoadingText", Node<UILabel>("Loading", t.transform));
        t.AddComponent<UIDragScrollView>();
        EngineTest.SetField(t.AddComponent<ScrollHorizontalMovement>(), "imageBehavior", image);
        return Engine.MakePrefab(t);
    }

    /// <summary>
    /// A preview page with a scroll grid, a table, and a TexturesLoadedChecker on the grid.
    /// </summary>
    static GameObject PreviewPrefab()
    {
        GameObject t = Template("Preview");
        t.AddComponent<UIWidget>();
        t.AddComponent<Animation>();
        UIScrollView scroller = Node<UIPanel>("Preview Scroller", t.transform).gameObject.AddComponent<UIScrollView>();
        UIGrid grid = Node<UIGrid>("Preview Scroller Content", scroller.transform);
        PreviewPageBehaviour page = t.AddComponent<PreviewPageBehaviour>();
        page.grid = grid;
        page.table = Node<UITable>("Table", t.transform);
        EngineTest.SetField(page, "texChecker", grid.gameObject.AddComponent<TexturesLoadedChecker>());
        return Engine.MakePrefab(t);
    }

    /// <summary>
    /// A preview image with a single marker widget, "Paid".
    /// </summary>
    static GameObject PreviewImagePrefab()
    {
        GameObject t = Template("Preview Image");
        t.AddComponent<UIWidget>();
        PreviewImageBehaviour image = t.AddComponent<PreviewImageBehaviour>();
        image.image = Node<UITexture>("Image", t.transform);
        EngineTest.SetField(image, "_markers", new UIWidget[] { Node<UIWidget>("Paid", t.transform) });
        return Engine.MakePrefab(t);
    }

    /// <summary>A tap on the pack's tile: the open page hides, the pack's page is built and shown.</summary>
    public void OpenPack(string alias)
    {
        // The open page's hide animation is ended at once, then the click builds the pack's page.
        // After five frames the show animation is ended too.
        UI.HidePage();
        PageHidden();
        UI.PackageWasClicked(alias, true);
        Engine.Frames(5);
        PageShown();
    }

    /// <summary>Opens a pack not on the device, downloads it, and waits for its showcase.</summary>
    public void OpenAndDownload(string alias)
    {
        OpenPack(alias);
        // The archive request is made only after the pack's preview is open. RunUntil returns
        // whether the condition held within the limit, and an assert fails the test if it did not.
        ContentLoader.RequestArchive(alias);
        Assert.True(Engine.RunUntil(() => Content.GetPictureSet(alias).Status == PictureSetStatus.AVAILABLE, 20));
        Engine.Frames(10);
        // Ending the hide of the preview lets the showcase replace it. The wait below then checks
        // that the active page is that pack's showcase before its show animation is ended.
        PageHidden();
        Assert.True(Engine.RunUntil(() => UI.ActivePage is ShowcasePageBehaviour && UI.ActivePage.code == alias, 20));
        Engine.Frames(5);
        PageShown();
    }

    /// <summary>The page animations have ended.</summary>
    public void PageShown() { UI.SendMessage("OnPageShown"); }
    /// <summary>
    /// SendMessage calls the method on every component of the UI object, which carries UIManager.
    /// </summary>
    public void PageHidden() { UI.SendMessage("OnPageHidden"); }

    public PackageBehavior Tile(string alias)
    {
        // Finds a tile by the name "Package_" followed by the alias, and returns null when none
        // matches. GetComponentsInChildren leaves out inactive objects by default, so tiles in
        // hidden sections are not found.
        return UI.GetComponentsInChildren<PackageBehavior>().FirstOrDefault(p => p.name == "Package_" + alias);
    }

    public string[] TileAliases
    {
        // Strips the "Package_" prefix from each active tile's name, so "Package_Animals" gives
        // "Animals", in hierarchy order.
        get { return UI.GetComponentsInChildren<PackageBehavior>().Select(p => p.name.Substring("Package_".Length)).ToArray(); }
    }
}
