using System.IO;
using System.Linq;
using DialogBox;
using DLC;
using UnityEngine;
using Xunit;

public class MenuTests : EngineTest
{
    internal static MenuScene StartMenu()
    {
        // The catalogue is fetched first, so the menu is built once, from it.
        ContentLoader.Init();
        FetchCatalogue();
        MenuScene scene = MenuScene.OnMenuLevel();
        RunLoader();
        Assert.True(Engine.RunUntil(() => scene.Builder != null && !LoadingScreen.isVisible, 30));
        Engine.Frames(30);
        scene.PageShown();
        return scene;
    }

    static void AssertNoErrors()
    {
        string errors = string.Join("\n", Debug.Lines.Where(l => !l.Value.Contains("PRESSED")).Select(l => l.Key + " " + l.Value));
        if (!Debug.Lines.Any(l => l.Key == LogType.Exception || l.Key == LogType.Error)) errors = "";
        Assert.True(errors.Length == 0, errors);
    }

    [Fact]
    public void MenuShowsTheCollectionThenTheSectionsAndTheirPackages()
    {
        MenuScene scene = StartMenu();
        // The first start opens My Collection, with the packages on the device, and the default pack.
        Assert.True(scene.Builder.isMyCollectionActive);
        Assert.Equal(new[] { "MyImages", "BrightColors", "Animals" }, scene.TileAliases);
        Assert.Equal("BrightColors", scene.UI.ActivePage.code);

        scene.UI.GetComponentInChildren<BackButtonBehavior>().ClickNameMenu();
        Engine.Frames(2);
        Assert.False(scene.Builder.isMyCollectionActive);
        SectionBehaviour[] sections = scene.UI.GetComponentsInChildren<SectionBehaviour>().Where(s => s.sectionName.text.Length > 0).ToArray();
        Assert.Equal(new[] { "[b]FREE PUZZLES", "[b]PREMIUM" }, sections.Select(s => s.sectionName.text).ToArray());

        sections[1].OpenSection();
        Engine.Frames(2);
        PackageBehavior flowers = scene.Tile("Flowers");
        Assert.False(flowers.isPackageAvailable);
        Assert.Equal(1f, ((UIWidget)GetField(flowers.GetComponentInChildren<PackageStatusBehaviour>(), "downloadableIcon")).alpha);

        // Back takes the open section's packages away.
        scene.UI.GetComponentInChildren<BackButtonBehavior>().ClickNameMenu();
        Engine.Frames(2);
        Assert.Null(scene.Tile("Flowers"));
        sections[0].OpenSection();
        Engine.Frames(2);
        Assert.Equal(new[] { "BrightColors", "Animals" }, scene.TileAliases);
        scene.UI.GetComponentInChildren<BackButtonBehavior>().ClickNameMenu();
        Engine.Frames(2);

        // The downloaded filter hides the section with nothing on the device; turned off, every section shows.
        scene.DownloadedFilter.OnFilterButtonPressed();
        Assert.True(sections[0].gameObject.activeSelf);
        Assert.False(sections[1].gameObject.activeSelf);
        scene.DownloadedFilter.OnFilterButtonPressed();
        Assert.All(sections, section => Assert.True(section.gameObject.activeSelf));
        // A favourite filter with no favourite to show stays off for later rebuilds too.
        scene.FavoriteFilter.OnFilterButtonPressed();
        PackageStateChanger.RebuildPackagesInScene();
        Assert.All(sections, section => Assert.True(section.gameObject.activeSelf));
        AssertNoErrors();
    }

    [Fact]
    public void FavouriteToggleMarksThePackageAndTheFavouriteFilterNeedsOne()
    {
        MenuScene scene = StartMenu();
        FilterButtonBehavior filter = scene.FavoriteFilter;

        // No favourite yet: the filter explains and stays off.
        filter.OnFilterButtonPressed();
        Assert.Equal("Sorry, you have not added any package to your favorite ones", scene.UI.GetComponentInChildren<DialogBoxBehaviour>().Message.text);
        Assert.False(filter.NeedShowPackage);

        // The toggle acts on the pack that is open.
        scene.OpenPack("Animals");
        scene.Favorite.value = true;
        // Real time passes before the next frame, as it does between a device's frames.
        System.Threading.Thread.Sleep(200);
        Assert.True(Engine.RunUntil(() => Content.GetPictureSet("Animals").PackageFavorite, 10));
        Engine.Frames(2);
        Assert.True(scene.Tile("Animals").PackageFavorite);

        filter.OnFilterButtonPressed();
        Assert.True(filter.NeedShowPackage);

        // The toggle's save holds the favourite, as a restart loads it.
        Assert.True(Engine.RunUntil(() => !(bool)GetField(scene.Favorite.GetComponent<AddFavoriteButtonBehavior>(), "isContentSaving"), 10));
        Content.Instance = null;
        ContentLoader.Load();
        Assert.True(Content.GetPictureSet("Animals").PackageFavorite);
    }

    [Fact]
    public void OpeningAPackShowsItsShowcaseOrItsPreviewWhoseDownloadButtonFetchesIt()
    {
        MenuScene scene = StartMenu();
        scene.OpenPack("Flowers");
        Assert.IsType<PreviewPageBehaviour>(scene.UI.ActivePage);
        Assert.True(Engine.RunUntil(() => Content.GetPictureSet("Flowers").Pictures.All(p => File.Exists(p.CoverPath)), 10));

        UIButton download = Add<UIButton>("Download", scene.UI.transform);
        EventDelegate.Add(download.onClick, scene.UI.DownloadRequired);
        UICamera.Click(download.gameObject);
        Assert.Equal(PictureSetStatus.DOWNLOADING, Content.GetPictureSet("Flowers").Status);
        // Once unpacked, the open pack is rebuilt as a showcase of its pictures.
        Assert.True(Engine.RunUntil(() => Content.GetPictureSet("Flowers").Status == PictureSetStatus.AVAILABLE, 20));
        Engine.Frames(10);
        scene.PageHidden();
        Assert.True(Engine.RunUntil(() => scene.UI.ActivePage is ShowcasePageBehaviour && scene.UI.ActivePage.code == "Flowers", 10));
        Assert.Equal(2, scene.UI.ActivePage.GetComponentsInChildren<ImageBehavior>().Length);
        AssertNoErrors();

        // A thumbnail takes the texture it loaded from disk away with it.
        ImageBehavior thumbnail = scene.UI.ActivePage.GetComponentsInChildren<ImageBehavior>()[0];
        Assert.True(Engine.RunUntil(() => GetField(thumbnail, "CashedTexture") != null, 10));
        Texture loaded = (Texture)GetField(thumbnail, "CashedTexture");
        Object.Destroy(thumbnail.gameObject);
        Engine.Frames(2);
        Assert.True(loaded == null);

        // The first picture taken from the gallery into the empty My Images page makes the page
        // follow its scroller.
        scene.OpenPack("MyImages");
        Picture taken = new Picture("MyImages", 0);
        Directory.CreateDirectory(Path.GetDirectoryName(taken.TexturePath));
        File.Copy(Content.GetPictureSet("Flowers").Pictures[0].TexturePath, taken.TexturePath);
        Directory.CreateDirectory(Path.GetDirectoryName(taken.CoverPath));
        File.Copy(Content.GetPictureSet("Flowers").Pictures[0].CoverPath, taken.CoverPath);
        Object.FindObjectOfType<MyImagesGallery>().IsImageFromGalleryChosen();
        ScrollHorizontalSnap scroller = scene.UI.ActivePage.GetComponent<ShowcasePageBehaviour>().scrollSnap;
        Assert.Equal(1, Content.MyImages.Size);
        Assert.Same(scene.UI.gameObject, scroller.PositionListener);
    }
}

public class ChoosingTests : EngineTest
{
    // A game of BrightColors' second picture in mode 2, left half done.
    static void SaveStartedGame()
    {
        int index = GameState.GetIndex(), mode = GameState.Mode;
        GameState.PictureSetAlias = "BrightColors";
        GameState.SetIndex(1);
        GameState.Mode = 2;
        SaveGameManager.Reset();
        SaveGameManager.Save();
        // The menu still shows the picture it showed.
        GameState.SetIndex(index);
        GameState.Mode = mode;
    }

    [Fact]
    public void ScrollingAndSlidersChooseThePictureModeAndRotationAndTheButtonsFollow()
    {
        MenuScene scene = MenuTests.StartMenu();
        SaveStartedGame();
        scene.Builder.CreateSpecialPackages();
        Engine.Frames(5);
        // The menu's Started package lists the saved game.
        Assert.Same(Content.GetPictureSet("BrightColors").Pictures[1], Content.Started.Pictures.Single());
        Assert.Equal(PictureStatusState.STARTED, Content.Started.Pictures[0].GetStatus(2));

        // A swipe to the left centres the second picture.
        GameObject picture = scene.UI.ActivePage.GetComponentInChildren<ImageBehavior>().gameObject;
        float cell = ((ShowcasePageBehaviour)scene.UI.ActivePage).grid.cellWidth;
        UICamera.Press(picture, new Vector2(500, 400));
        UICamera.Drag(new Vector2(500 - cell * 0.4f, 400));
        UICamera.Drag(new Vector2(500 - cell * 0.8f, 400));
        UICamera.Release(picture);
        Engine.Frames(2);
        Assert.Equal(1, GameState.GetIndex());
        Assert.Equal(2, GameState.Mode);
        Assert.Equal(2f / (GameState.TotalModes - 1), scene.Difficulty.slider.value, 3);
        Assert.True(scene.Continue.gameObject.activeSelf && scene.NewGame.gameObject.activeSelf);

        scene.Difficulty.slider.value = 5f / (GameState.TotalModes - 1);
        Engine.Frames(2);
        Assert.Equal(5, GameState.Mode);
        scene.Difficulty.slider.value = 0f;
        Engine.Frames(2);
        Assert.Equal(0, GameState.Mode);
        Assert.False(scene.Continue.gameObject.activeSelf);
        Assert.True(scene.NewGame.gameObject.activeSelf);

        scene.Rotation.GetComponent<UISlider>().value = 1f;
        Assert.True(GameState.GetRotation());
        Assert.True(PuzzleGame.Game.Piece.PieceRotation.IsRotationEnabled);
        Assert.Equal("btn_rotation_active", scene.Rotation.GetComponent<UISlider>().thumb.GetComponent<UISprite>().spriteName);

        // A locked picture of a paid set shows the purchase button instead.
        scene.OpenAndDownload("Flowers");
        scene.UI.OnScrollerPositionChanged(2);
        Assert.True(scene.PurchaseButton.activeSelf);
        Assert.False(scene.NewGame.gameObject.activeSelf);
    }

    [Fact]
    public void NewGameAsksThenClearsTheSaveBeforeThePuzzleLevelLoads()
    {
        MenuScene scene = MenuTests.StartMenu();
        SaveStartedGame();
        scene.Builder.CreateSpecialPackages();
        scene.UI.OnScrollerPositionChanged(2);

        // New game on a started picture asks first.
        scene.NewGame.Click(true);
        DialogBox.DialogBoxBehaviour confirm = scene.UI.GetComponentInChildren<DialogBox.DialogBoxBehaviour>();
        Assert.Equal(BackButtonHelper.BACK_BUTTON_STATE.ClOSE_DIALOGBOX, BackButtonHelper.CurrentState);
        UICamera.Click(confirm.YesButton.gameObject);
        Assert.True(GameState.isStartedNewGame);
        Assert.Empty(SaveGameManager.LoadSavedGamesList());
        Assert.True(Content.LastUsed == Content.GetPictureSet("BrightColors").GetAvailablePicture(1));

        // The preloader's fade ends by starting the game: the puzzle level loads.
        Object.FindObjectOfType<PreloaderBehavior>().SendMessage("OnPreloaderFullyAnimated");
        Engine.Frames(2);
        Assert.Equal(2, Application.loadedLevel);
    }

    [Fact]
    public void PlayContinuesTheStartedGameOfTheAvailablePictureShown()
    {
        MenuScene scene = MenuTests.StartMenu();
        // Animals' first picture is not shown yet, so the first picture shown is its second.
        GameState.PictureSetAlias = "Animals";
        GameState.SetIndex(0);
        GameState.Mode = 1;
        SaveGameManager.Reset();
        SaveGameManager.Save();
        Assert.Equal(1, SaveGameManager.LoadSavedGamesList().Single().image);
        scene.Builder.CreateSpecialPackages();
        // The pack is opened in the Free Puzzles section.
        scene.UI.GetComponentInChildren<BackButtonBehavior>().ClickNameMenu();
        scene.UI.GetComponentsInChildren<SectionBehaviour>().First(s => s.sectionName.text == "[b]FREE PUZZLES").OpenSection();
        scene.OpenPack("Animals");
        scene.UI.OnScrollerPositionChanged(1);
        Assert.Equal(1, GameState.Mode);

        PlayButtonBehavior play = Add<PlayButtonBehavior>("Play", scene.UI.transform);
        Engine.Frames(1);
        play.OmPlayButtonClick();
        Assert.False(GameState.isStartedNewGame);
        Assert.Single(SaveGameManager.LoadSavedGamesList());

        // Back from the puzzle level, the menu reopens the section and the pack.
        Object.FindObjectOfType<PreloaderBehavior>().SendMessage("OnPreloaderFullyAnimated");
        Engine.Frames(2);
        Assert.Equal(2, Application.loadedLevel);
        Application.LoadLevel(1);
        Assert.True(Engine.RunUntil(() => Application.loadedLevel == 1 && !LoadingScreen.isVisible, 30));
        Engine.Frames(30);
        Assert.True(BackButtonBehavior.isSectionOpened);
        Assert.Equal(new[] { "BrightColors", "Animals" }, scene.TileAliases);
        Assert.Equal("Animals", scene.UI.ActivePage.code);
    }
}
