/*
 * Builds the puzzle level's objects by hand and plays touches on its pieces. Load creates the
 * camera, the scaled UI root, the field, the scroller with its grid, the hint and filter toggles,
 * the congratulations popup and the toolbars, then adds the Puzzle and sets its references to all
 * of them. It can then run frames until the game is playing. Drop, DropInOwnCell and PlaceUpright
 * drive UICamera press, drag, release and click on a piece and wait frames so that the puzzle
 * reacts.
 */
using System.Linq;
using DLC;
using UnityEngine;
using Xunit;

/// <summary>
/// The objects the puzzle level's scene holds, put in place as the engine would load them, and
/// touches played on its pieces.
/// </summary>
public sealed class PuzzleScene
{
    /// <summary>
    /// Set by Load; tests read these objects and click them.
    /// </summary>
    public Puzzle Puzzle;
    public Camera Camera;
    public GameObject Root;
    public Transform Field;
    public UIGrid Grid;
    public ButtonFilterBehaviour Filter;
    public ButtonHintBehaviour Hint;
    public CongratulationsPopupBehaviour Congratulations;

    /// <summary>Loads the puzzle level's objects for the current GameState and runs frames until the game can be played.</summary>
    public static PuzzleScene Load(bool untilReady = true)
    {
        var s = new PuzzleScene();
        s.Camera = EngineTest.Add<Camera>("Main Camera");
        // The ServiceLocator is placed on the camera's object.
        s.Camera.gameObject.AddComponent<ServiceLocator>();
        s.Root = EngineTest.Add<AssemblePageUIManager>("UI Root").gameObject;
        Transform root = s.Root.transform;
        // The UI root maps the 768 pixels of the screen's height to the camera's 2 world units.
        root.localScale = Vector3.one * (2f / 768f);

        UIWidget panel = EngineTest.Add<UIWidget>("Field Panel", root);
        // The field panel is 192 by 154 pixels, as the Puzzle's containerFieldPanel.
        panel.SetDimensions(192, 154);
        UIWidget frame = EngineTest.Add<UIWidget>("Field Frame", root);
        frame.gameObject.AddComponent<TweenAlpha>();
        frame.gameObject.AddComponent<ResizeableFieldBehaviour>();
        s.Field = EngineTest.Add<UIDragDropContainer>("Field", root).transform;

        UIScrollView scroller = EngineTest.Add<UIPanel>("Scroller", root).gameObject.AddComponent<UIScrollView>();
        // With the root's scale of 2/768, this places the scroller at about (-0.78, -0.78) in
        // world units (300 × 2 / 768 = 0.78125).
        scroller.transform.localPosition = new Vector3(-300f, -300f, 0f);
        s.Grid = EngineTest.Add<UIGrid>("Grid", scroller.transform);
        // Pieces dropped on the scroller are reparented into the grid.
        scroller.gameObject.AddComponent<UIDragDropContainer>().reparentTarget = s.Grid.transform;

        s.Hint = EngineTest.Add<UIToggle>("Hint Button", root).gameObject.AddComponent<ButtonHintBehaviour>();
        s.Hint.hintImage = EngineTest.Add<BackgroundHint>("HintImage", root);
        UIToggle filterToggle = EngineTest.Add<UIToggle>("Filter Button", root);
        filterToggle.gameObject.AddComponent<UIButton>();
        filterToggle.gameObject.AddComponent<BoxCollider>();
        s.Filter = filterToggle.gameObject.AddComponent<ButtonFilterBehaviour>();
        // The filter refers to the UI root, and the toggles' onChange delegates pass each click to
        // the filter and hint behaviours.
        EngineTest.SetField(s.Filter, "uiManager", s.Root);
        EventDelegate.Add(filterToggle.onChange, s.Filter.StateChanged);
        EventDelegate.Add(s.Hint.gameObject.GetComponent<UIToggle>().onChange, s.Hint.StateChanged);

        s.Congratulations = EngineTest.Add<CongratulationsPopupBehaviour>("Congratulations", root);
        EngineTest.SetField(s.Congratulations, "PopUpScalerAnimation", s.Congratulations.gameObject.AddComponent<Animation>());
        EngineTest.SetField(s.Congratulations, "PuzzlesAnimations", new[] { s.Congratulations.gameObject.GetComponent<Animation>() });
        // The popup starts inactive; a finished puzzle is seen as it becoming active.
        s.Congratulations.gameObject.SetActive(false);
        ProgressReporterBehaviour progress = EngineTest.Add<ProgressReporterBehaviour>("Progress", root);
        progress.reporter = progress.gameObject.AddComponent<UI2DSprite>();

        // An inactive parent for objects that have to exist but stay hidden: the alternative
        // toolbar and the puzzle's music button.
        GameObject inactive = new GameObject("Inactive");
        inactive.SetActive(false);
        inactive.transform.SetParent(root, false);
        AlternativeToolbarHolder toolbar = EngineTest.Add<AlternativeToolbarHolder>("Toolbar Holder", root);
        EngineTest.SetField(toolbar, "RealToolbarHolder", new GameObject("Toolbar"));
        GameObject alternative = new GameObject("Alternative Toolbar");
        alternative.transform.SetParent(inactive.transform, false);
        new GameObject("Home").transform.SetParent(alternative.transform, false);
        EngineTest.Add<MusicButtonBehaviourNGUI>("Music", alternative.transform);
        EngineTest.SetField(toolbar, "alternativePanel", alternative);

        // The Puzzle is added after every object it refers to, and its fields are set in the same
        // call, before any frame runs, so its Start sees them.
        s.Puzzle = new GameObject("Puzzle").AddComponent<Puzzle>();
        s.Puzzle.containerFieldPanel = panel.transform;
        s.Puzzle.containerField = s.Field;
        s.Puzzle.containerOverlay = new GameObject("Overlay").transform;
        s.Puzzle.scrollerScrollView = scroller;
        s.Puzzle.scrollerGrid = s.Grid;
        s.Puzzle.containerScroller = s.Grid.transform;
        s.Puzzle.piecesFilter = EngineTest.Add<PiecesFilter>("Pieces Filter", root);
        s.Puzzle.BorderFilterToggle = filterToggle;
        s.Puzzle.music = EngineTest.Add<MusicButtonBehaviourNGUI>("Music", inactive.transform);
        s.Puzzle.hint = s.Hint.hintImage;
        s.Puzzle.finishSplash = s.Congratulations;
        s.Puzzle.progress = progress;

        // With untilReady false, the caller can act while the puzzle is still loading.
        if (untilReady) Assert.True(Engine.RunUntil(() => s.Puzzle.IsGamePlaying, 30), "the puzzle gets ready");
        return s;
    }

    public PuzzlePiece Piece(int id)
    {
        // The piece's id is its index in getPieces.
        return Puzzle.getPieces()[id];
    }

    public Vector2 ScreenOf(Vector3 world)
    {
        // The z coordinate, the depth, is dropped.
        Vector3 p = Camera.WorldToScreenPoint(world);
        return new Vector2(p.x, p.y);
    }

    /// <summary>A finger takes the piece and drops it over the cell's centre (on the field) or on the scroller.</summary>
    public void Drop(PuzzlePiece piece, Vector2 cell, bool onScroller = false)
    {
        GameObject go = piece.getGo();
        Vector2 start = ScreenOf(go.transform.position);
        UICamera.Press(go, start);
        // A first drag of 20 pixels begins the drag before the piece is moved to its target.
        UICamera.Drag(start + new Vector2(0f, 20f));
        Vector3 target = onScroller ? Grid.transform.position : (Vector3)PuzzleGrid.coordinatesToPosition(cell);
        // The piece keeps its distance from the finger where the drag began, 20 px below it.
        UICamera.Drag(ScreenOf(target) + new Vector2(0f, 20f));
        // The release goes to the field, or to the scroller, which holds the drop container (the
        // grid's parent).
        UICamera.Release(onScroller ? Grid.transform.parent.gameObject : Field.gameObject);
        // Ten frames let the puzzle place the piece and lock or merge it.
        Engine.Frames(10);
    }

    public void DropInOwnCell(PuzzlePiece piece)
    {
        // The piece's own cell is the cell whose index is its id.
        Drop(piece, PuzzleGrid.indexToCoordinates(piece.getID()));
    }

    /// <summary>Drops the piece in its own cell, then taps it until it turns upright and locks.</summary>
    public void PlaceUpright(PuzzlePiece piece)
    {
        DropInOwnCell(piece);
        // At most four taps, 15 frames each, and none once the piece is locked; the loop does not
        // check the piece locked in the end.
        for (int turns = 0; turns < 4 && !piece.locked; turns++)
        {
            UICamera.Click(piece.getGo());
            Engine.Frames(15);
        }
    }
}
