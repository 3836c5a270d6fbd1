/*
 * Tests of the back key, the quit dialog, the finished puzzle's home button, the tutorial's modes
 * and the quit dialog's promotion banner, run on the simulated engine that EngineTest provides.
 * Each test builds only the objects it needs with Add, SetField and the MenuScene and PuzzleScene
 * helpers, then advances frames and reads the outcome. The outcomes are mostly static state shared
 * with the game code: BackButtonHelper.CurrentState, Application.isQuitting and loadedLevel,
 * TutorialController's mode and SaveGameManager's saved games. Global components such as
 * BackButtonHelper and FeatureManager are added before the menu or level is started, and their
 * fields are set before any frame runs.
 */
using System.Linq;
using DialogBox;
using DLC;
using Tutorial;
using UnityEngine;
using Xunit;

public class NavigationTests : EngineTest
{
    /// <summary>
    /// Each call makes one full key press: one frame with Escape down, then one frame after every
    /// key is released, so consecutive calls give separate presses.
    /// </summary>
    static void PressBack()
    {
        Input.PressKey(KeyCode.Escape);
        Engine.Frames(1);
        Input.ReleaseAll();
        Engine.Frames(1);
    }

    [Fact]
    public void BackKeyFollowsTheMenuStatesAndTheSettingsWindowOpensAndCloses()
    {
        Add<BackButtonHelper>("Back Button Helper");
        // StartMenu leaves a pack open, so the first state is EXIT_FROM_PACKAGE rather than EXIT.
        MenuScene scene = MenuTests.StartMenu();
        Assert.Equal(BackButtonHelper.BACK_BUTTON_STATE.EXIT_FROM_PACKAGE, BackButtonHelper.CurrentState);

        SettingsWindowControlBehaviour settingsButton = Add<SettingsWindowControlBehaviour>("Settings Button", scene.UI.transform);
        // Toggling the settings window shows it (alpha 1) and moves the back key to CLOSE_UI_BOX;
        // one back press hides it (alpha 0), returns the pack state and does not quit.
        settingsButton.SettingsWindowToggleState();
        Assert.Equal(1f, scene.Settings.GetComponent<UIWidget>().alpha);
        Assert.Equal(BackButtonHelper.BACK_BUTTON_STATE.CLOSE_UI_BOX, BackButtonHelper.CurrentState);
        PressBack();
        Assert.Equal(0f, scene.Settings.GetComponent<UIWidget>().alpha);
        Assert.Equal(BackButtonHelper.BACK_BUTTON_STATE.EXIT_FROM_PACKAGE, BackButtonHelper.CurrentState);
        Assert.False(Application.isQuitting);

        // Back closes an info dialog, and only the dialog.
        GeneratorBehaviour.CreateInfoDialogBox("Info");
        PressBack();
        Assert.Null(scene.UI.GetComponentInChildren<DialogBoxBehaviour>());
        Assert.Equal(BackButtonHelper.BACK_BUTTON_STATE.EXIT_FROM_PACKAGE, BackButtonHelper.CurrentState);
        // The pack page is still active, so the press was spent on the dialog and not on the pack.
        Assert.NotNull(scene.UI.ActivePage);

        // Back closes the open pack, then leaves the game.
        PressBack();
        // The states run EXIT_FROM_PACKAGE, then EXIT, then quit; only the press made in EXIT sets
        // Application.isQuitting.
        Assert.Equal(BackButtonHelper.BACK_BUTTON_STATE.EXIT, BackButtonHelper.CurrentState);
        Assert.False(Application.isQuitting);
        PressBack();
        Assert.True(Application.isQuitting);
    }

    [Fact]
    public void InThePuzzleBackOpensTheQuitDialogWhoseYesGoesBackToTheMenu()
    {
        FeatureManager features = Add<FeatureManager>("FeatureManager");
        // With showQuitDialog true, the puzzle level's back key opens a quit dialog instead of
        // leaving at once.
        SetField(features, "showQuitDialog", true);
        Add<BackButtonHelper>("Back Button Helper");
        Engine.Frames(2);
        RunLoader();
        GameState.PictureSetAlias = "BrightColors";
        GameState.isStartedNewGame = true;
        SaveGameManager.Reset();
        // Loading level 2 alone already moves the back state to OPEN_QUIT_DIALOG; the puzzle's own
        // objects are built afterwards by PuzzleScene.Load.
        Application.LoadLevel(2);
        Engine.Frames(1);
        Assert.Equal(BackButtonHelper.BACK_BUTTON_STATE.OPEN_QUIT_DIALOG, BackButtonHelper.CurrentState);
        PuzzleScene scene = PuzzleScene.Load();
        // The Yes button shows this loading screen, which is checked through
        // LoadingScreen.isVisible below.
        Add<UIPanel>("Loading Screen", scene.Root.transform).gameObject.AddComponent<LoadingScreen>();

        PressBack();
        DialogBoxBehaviour quit = scene.Puzzle.GetComponentInChildren<DialogBoxBehaviour>();
        Assert.Equal(DialogBoxType.QUIT, quit.Type);
        PressBack();
        // Unity's == reports a destroyed object as null, while Assert.Null checks the C#
        // reference, which the destroyed component still holds.
        Assert.True(quit == null);
        Assert.Equal(BackButtonHelper.BACK_BUTTON_STATE.OPEN_QUIT_DIALOG, BackButtonHelper.CurrentState);

        PressBack();
        // The dialog from the first press is destroyed, so the newly opened one has to be looked
        // up again.
        quit = scene.Puzzle.GetComponentInChildren<DialogBoxBehaviour>();
        UICamera.Click(quit.YesButton.gameObject);
        Assert.True(LoadingScreen.isVisible);
        // Yes leaves for level 1, the menu, within RunUntil's limit of 5, and the menu's back
        // state is EXIT.
        Assert.True(Engine.RunUntil(() => Application.loadedLevel == 1, 5));
        Assert.Equal(BackButtonHelper.BACK_BUTTON_STATE.EXIT, BackButtonHelper.CurrentState);
    }

    [Fact]
    public void FinishedPuzzleCongratulatesAndItsHomeButtonGoesBackToTheMenu()
    {
        RunLoader();
        GameState.PictureSetAlias = "BrightColors";
        GameState.isStartedNewGame = true;
        SaveGameManager.Reset();
        PuzzleScene scene = PuzzleScene.Load();
        Add<UIPanel>("Loading Screen", scene.Root.transform).gameObject.AddComponent<LoadingScreen>();
        HomeBehavior home = Add<HomeBehavior>("Home", scene.Root.transform);
        StarsContainerBehaviour stars = Add<StarsContainerBehaviour>("Stars", scene.Root.transform);
        // The home button is given the stars container it refers to.
        SetField(home, "starsContainer", stars);
        // A new game shows only border pieces in the scroller; clicking the filter shows them all
        // so every piece can be dropped.
        UICamera.Click(scene.Filter.gameObject);
        foreach (PuzzlePiece piece in scene.Puzzle.getPieces()) scene.DropInOwnCell(piece);
        Assert.True(scene.Congratulations.gameObject.activeSelf);

        // Finishing the puzzle marks the game's single saved entry as completed.
        Assert.True(SaveGameManager.LoadSavedGamesList().Single().completed);
        scene.Congratulations.Clicked();
        Assert.False(scene.Congratulations.gameObject.activeSelf);
        // Dismissing the popup hides it but leaves the AssemblePageUIManager's toolbar locked.
        Assert.True((bool)GetField(scene.Root.GetComponent<AssemblePageUIManager>(), "toolbarLocked"));

        // The game is complete: home leaves at once, without the quit dialog.
        home.GoHome();
        Assert.True(Engine.RunUntil(() => Application.loadedLevel == 1, 5));
    }

    [Fact]
    public void TutorialMovesThroughItsModesAsGamesAreStarted()
    {
        MenuScene scene = MenuScene.OnMenuLevel();
        TutorialController tutorial = null;
        TutorialBlackOutButtonBehavior blackoutButton = null;
        // The loader in place is kept and called first, so the level still builds; only for level
        // 1 does the wrapper add a TutorialController and the objects it refers to.
        System.Action<int, string> build = Engine.LevelLoader;
        Engine.LevelLoader = (level, name) =>
        {
            build(level, name);
            if (level != 1) return;
            GameObject holder = new GameObject("Tutorial");
            // The holder stays inactive until every field is set, since Unity runs a component's
            // Awake and OnEnable only when its object becomes active.
            holder.SetActive(false);
            tutorial = holder.AddComponent<TutorialController>();
            GameObject blackout = new GameObject("Blackout");
            blackout.SetActive(false);
            blackoutButton = Add<TutorialBlackOutButtonBehavior>("Blackout Button", blackout.transform);
            SetField(blackoutButton, "controller", tutorial);
            SetField(tutorial, "tutorialBlackout", blackout);
            SetField(tutorial, "pageHolder", new GameObject("Pages"));
            SetField(tutorial, "GameButtonsStorage", new GameObject("Buttons"));
            // Each hand animation sits, inactive, inside its own holder; which hand the tutorial
            // shows is read later from the activeSelf of these objects.
            foreach (string hand in new[] { "GameHandAnimation", "SliderHandAnimation", "MyCollectionHand" })
            {
                GameObject go = new GameObject(hand, typeof(Animation));
                go.SetActive(false);
                go.transform.SetParent(new GameObject(hand + " Holder").transform, false);
                SetField(tutorial, hand, go.GetComponent<Animation>());
            }
            GameObject scroll = new GameObject("Scroll Hand");
            scroll.SetActive(false);
            scroll.transform.SetParent(new GameObject("Scroll Hand Holder").transform, false);
            SetField(scroll.AddComponent<ScrollHandTweener>(), "Arrow", new GameObject("Arrow"));
            SetField(tutorial, "ScrollHandAnimation", scroll.GetComponent<ScrollHandTweener>());
            holder.SetActive(true);
        };
        ContentLoader.Init();
        FetchCatalogue();
        RunLoader();
        // Waits up to 30 for the menu's builder to exist and the loading screen to be gone, then
        // runs 30 more frames.
        Assert.True(Engine.RunUntil(() => scene.Builder != null && !LoadingScreen.isVisible, 30));
        Engine.Frames(30);
        // Showing the page starts the first tutorial, with the blackout and the game hand visible.
        scene.PageShown();
        Assert.Equal(TutorialController.TUTORIAL_MODE.FIRST_TUTORIAL, TutorialController.GetCurrentTutorialMode);
        Assert.True(((GameObject)GetField(tutorial, "tutorialBlackout")).activeSelf);
        Assert.True(((Animation)GetField(tutorial, "GameHandAnimation")).gameObject.activeSelf);

        // Starting a game moves the tutorial on to its second mode.
        scene.UI.StartGame(true);
        Assert.Equal(TutorialController.TUTORIAL_MODE.SECOND_TUTORIAL, TutorialController.GetCurrentTutorialMode);
        scene.OpenPack("Animals");
        // After the pack opens, 55 frames pass before the scroll hand is checked.
        Engine.Frames(55);
        ScrollHandTweener scrollHand = (ScrollHandTweener)GetField(tutorial, "ScrollHandAnimation");
        Assert.True(scrollHand.gameObject.activeSelf);
        // The page's animation takes the loading screen down; then the hand moves.
        scene.UI.ChangeLoadingScreenVisibity(0);
        Assert.True(Engine.RunUntil(() => scrollHand.GetComponent<TweenPosition>() != null, 5));

        // A fast swipe over a picture moves on to the slider hand; moving the slider to the game hand.
        GameObject picture = scene.UI.ActivePage.GetComponentInChildren<ImageBehavior>().gameObject;
        // The press at (500, 400) and one drag to (500, 480) give an 80-pixel move in a single
        // step, which counts as the fast swipe.
        UICamera.Press(picture, new Vector2(500, 400));
        UICamera.Drag(new Vector2(500, 480));
        UICamera.Release(picture);
        Assert.False(scrollHand.gameObject.activeSelf);
        Engine.Frames(1);
        // The hand is hidden at once, but its tween is gone only a frame later, as Unity destroys
        // objects at the end of the frame.
        Assert.Null(scrollHand.GetComponent<TweenPosition>());
        Assert.True(((Animation)GetField(tutorial, "SliderHandAnimation")).gameObject.activeSelf);
        // Setting the slider to 1 hides the slider hand.
        scene.Difficulty.slider.value = 1f;
        Assert.False(((Animation)GetField(tutorial, "SliderHandAnimation")).gameObject.activeSelf);

        // A second page shown and a second game started complete the tutorial.
        scene.PageShown();
        scene.UI.StartGame(true);
        Assert.True(TutorialController.TutorialCompleted);

        // A blackout left before its drag stops listening.
        blackoutButton.EnableDragListener();
        Object.Destroy(blackoutButton.gameObject);
        Engine.Frames(1);
        // onDrag is null when nothing listens, so an empty array stands in for its invocation
        // list.
        Assert.DoesNotContain(UICamera.onDrag?.GetInvocationList() ?? new System.Delegate[0], d => d.Target == (object)blackoutButton);
    }

    [Fact]
    public void QuitDialogShowsThePromotionBannerFromTheAdServer()
    {
        FeatureManager features = Add<FeatureManager>("FeatureManager");
        SetField(features, "showQuitDialog", true);
        // Both the quit dialog and the banner are enabled before the catalogue is fetched.
        features.ShowBanner = true;
        Engine.Frames(2);
        ContentLoader.Init();
        FetchCatalogue();

        CustomDialogBox dialog = Add<UIPanel>("Custom Dialog").gameObject.AddComponent<CustomDialogBox>();
        SetField(dialog, "dialoxBoxTexture", Add<UITexture>("Dialog Banner", dialog.transform));
        GameObject bannerObject = new GameObject("Congratulations Banner");
        // The banner object stays inactive until its image and dialog are set, so its startup sees
        // them.
        bannerObject.SetActive(false);
        bannerObject.AddComponent<UIWidget>();
        BannerCongratulationsBehaviour banner = bannerObject.AddComponent<BannerCongratulationsBehaviour>();
        SetField(banner, "_image", Add<UITexture>("Banner", bannerObject.transform));
        SetField(banner, "dialogBox", dialog);
        bannerObject.SetActive(true);

        // Both the banner and the dialog must report a banner to show within a limit of 10.
        Assert.True(Engine.RunUntil(() => banner.NeedShowBanner && dialog.NeedShowBanner, 10));
        // Once the banner arrives, the dialog's texture is 320 wide.
        Assert.Equal(320, dialog.GetComponentInChildren<UITexture>().width);
        banner.OnBannerButtonClick();
        // The banner's click opens the promotion's address, read as the last URL opened.
        Assert.Equal("http://puzzles.example/Puzzles", Application.OpenedURLs.Last());
        // An empty answer is no promotion: it is asked for again, and none reaches the banner.
        System.IO.File.WriteAllText(LocalFile("empty.xml"), "");
        string answer = null;
        new AdRequestHelper().GetRequestFromServer("file://" + LocalFile("empty.xml"), text => answer = text);
        // The result of RunUntil is not asserted, as this wait is expected to run out.
        Engine.RunUntil(() => answer != null, 2);
        Assert.Null(answer);

        HomeBehavior home = Add<HomeBehavior>("Home");
        SetField(home, "customDialog", dialog);
        // With the game not completed, home opens the custom dialog (panel alpha 1) instead of
        // leaving, unlike the finished puzzle's home.
        SaveGameManager.state.completed = false;
        home.GoHome();
        Assert.Equal(1f, dialog.GetComponent<UIPanel>().alpha);
    }
}
