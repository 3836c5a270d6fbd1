/*
 * Loads the selected picture, has TextureWizard cut it into pieces, then creates the pieces a few
 * per frame before opening the game, and finally detects and records completion. Start restores or
 * resets the save and fixes the seed. Prepare sizes PuzzleGrid and the atlases, and
 * StartTexturePreparation loads the file. Update then drives the flags started, cutting, placing
 * and _ready through cutting and then placing. FinishPlacing rebuilds groups and layering, and
 * finished runs once when a single active group remains; the static Instance and IsPuzzleFinished
 * expose the current game to other scripts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Assets.Scripts.Shared.Extensions;
using Assets.Scripts.Shared.Statistics;
using DLC;

/**
 * Handles puzzle orchestration: texture slicing, piece creation and positioning, game progress, finish check
 */
public class Puzzle : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened Puzzle.
    /// </summary>
    private static Puzzle _instance = null;

    /// <summary>
    /// Cap on TextureWizard.IncrementalPreparation calls per frame; because the loop
    /// pre-decrements, 64 gives at most 63 steps.
    /// </summary>
    private const int MAX_CUTS_PER_FRAME = 64;
    /// <summary>
    /// Cap on pieces created per frame; the pre-decrementing loop gives at most 11.
    /// </summary>
    private const int MAX_PUTS_PER_FRAME = 12;
    /// <summary>
    /// Passed to TextureWizard together with the seed, both for the reuse check and for the cut
    /// itself, and returned by getOverlap.
    /// </summary>
    private const float overlap = 0.5f;

    private UIAtlas _pieceAtlas;
    private UIAtlas _pieceAtlasForFlash;
    private PuzzlePiece[] puzzlePieces;
    public PuzzleStack puzzleStack = null;
    public UIWidget scrollMask;
    public Transform containerFieldPanel;
    public Transform containerField;
    public Transform containerOverlay;
    public UIScrollView scrollerScrollView;
    public UIGrid scrollerGrid;
    public Transform containerScroller;
    public Transform containerFilter;
    public PiecesFilter piecesFilter;
    public UIToggle BorderFilterToggle;
    public MusicButtonBehaviourNGUI music;

    private DialogBox.DialogBoxBehaviour dialogBox = null;

    [SerializeField]
    GameObject FieldHolder;
    [SerializeField]
    GameObject FullScreenWindow;
    AlternativeToolbarHolder _altToolbarHolder = null;

    public BackgroundHint hint;
    public CongratulationsPopupBehaviour finishSplash;
    public ProgressReporterBehaviour progress;
    ButtonFilterBehaviour _buttonFilterBehavior = null;
    /// <summary>
    /// True only after FinishPlacing; it ends Update's work and is reported as IsGamePlaying.
    /// </summary>
    bool _ready = false;
    bool cutting = false;
    bool placing = false;
    /// <summary>
    /// Index of the last piece created; FinishCutting sets it to -1 so that the first pre-increment
    /// in IncrementalPlacing yields 0.
    /// </summary>
    int placed = 0;
    /// <summary>
    /// Holds this default until Prepare sets it from the grid size; shuffleMembers loops over this
    /// count.
    /// </summary>
    int piecesCount = 100;
    bool isFinished = false;
    bool started = false;

    public static bool IsPuzzleFinished;
    public void ShowQuitDialog()
    {
        dialogBox = DialogBox.GeneratorBehaviour.CreateQuitDialog();
    }

    public void DestroyDialogBox()
    {
        if (dialogBox != null)
        {
            BackButtonHelper.SetCurrentState(BackButtonHelper.BACK_BUTTON_STATE.OPEN_QUIT_DIALOG);
            Destroy(dialogBox.gameObject);
        }
    }

    public void SetToolbarHolder(AlternativeToolbarHolder holder)
    {
        _altToolbarHolder = holder;
    }

    public static Puzzle Instance
    {
        get { return _instance; }
    }

    public bool IsGameFinished
    {
        get { return isFinished; }
    }

    public void SetButtonFilter(ButtonFilterBehaviour btn)
    {
        _buttonFilterBehavior = btn;
    }
    public bool IsGamePlaying
    {
        get { return _ready; }
    }
    void Awake()
    {
        // Awake runs before any Start in the scene, so other scripts can reach Instance from their
        // own Start.
        _instance = this;
        Input.multiTouchEnabled = false;
    }
    void Start()
    {
        IsPuzzleFinished = false;
        piecesFilter.setPuzzle(this);

        // Loads SaveGameManager.state, which every step below reads or writes.
        SaveGameManager.GetState();

        // A completed save or a new game is reset so the picture starts fresh rather than reopening
        // finished.
        if (SaveGameManager.state.completed || GameState.isStartedNewGame)
        {
            SaveGameManager.Reset();
        }
        // Applied here, before any piece is created in IncrementalPlacing.
        PuzzleGame.Game.Piece.PieceRotation.IsRotationEnabled = SaveGameManager.state.rotation;

        // A new game's seed is drawn and saved before preparation because the cut depends on it.
        SaveGameManager.state.ResetSeed();
        SaveGameManager.Save();
        
        // Stays visible until FinishPlacing hides it.
        progress.ShowMe();
        _ready = false;
        Debug.Log("Puzzle Start: " + Development.ReportTime());
        StartCoroutine(Prepare());
    }


    IEnumerator Prepare()
    {
        yield return new WaitForSeconds(0.2f); // позволяем алоцировать размер контейнера

        // pCount[0] is passed as the column count and pCount[1] as the row count.
        int[] pCount = GameState.getPiecesCount();
        PuzzleGrid.init(GetCorners(containerFieldPanel), pCount[0], pCount[1], true);


        setFieldSize();

        // getSize multiplies PuzzleGrid.X by PuzzleGrid.Y, so it is valid only after
        // PuzzleGrid.init above.
        piecesCount = getSize();
        puzzleStack = new PuzzleStack(this, piecesCount);
        puzzlePieces = new PuzzlePiece[piecesCount];

        CreateAtlas();

        string texturePath = DLC.Content.GetActivePictureSet().GetAvailablePicture(GameState.GetIndex()).TexturePath;

        StartCoroutine(StartTexturePreparation(texturePath));
    }

    public UIAtlas GetAtlas()
    {
        return _pieceAtlas; 
    }

    public UIAtlas GetAtlasForFlash()
    {
        return _pieceAtlasForFlash;
    }

    /// <summary>
    /// Builds two atlases on the same mapped texture: the flash one uses the brightness shader and
    /// is kept disabled, while the regular one draws pieces with the transparent unlit shader.
    /// GetAtlas and GetAtlasForFlash return them.
    /// </summary>
    void CreateAtlas()
    {
        _pieceAtlasForFlash = gameObject.AddComponent<UIAtlas>();
        Material flashMaterial = new Material(Shader.Find("Custom/Brightness"));
        flashMaterial.SetTexture("_MainTex", TextureWizard.mappedTexture);
        _pieceAtlasForFlash.spriteMaterial = flashMaterial;
        _pieceAtlasForFlash.enabled = false;

        _pieceAtlas = gameObject.AddComponent<UIAtlas>();
        Material pieceMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
        pieceMaterial.SetTexture("_MainTex", TextureWizard.mappedTexture);
        _pieceAtlas.spriteMaterial = pieceMaterial;
    }

    void PrepareScroller()
    {
        // Adds 40 units of horizontal spacing to the preset scroller piece size; this method runs
        // once, when the first piece is created.
        scrollerGrid.cellWidth = PuzzleElement.presetPieceSizeWhenOnScroller + 40;
        scrollerGrid.cellHeight = PuzzleElement.presetPieceSizeWhenOnScroller;
        scrollerGrid.Reposition();
        scrollerScrollView.RestrictWithinBounds(true);

    }
    /// <summary>
    /// Loads the picture file, then takes one of two paths. It either reuses an existing cut that
    /// matches the overlap, seed and path and goes straight to placing, or it resets TextureWizard
    /// and starts an incremental cut that Update continues. started is set only after this choice,
    /// so Update does no work before it.
    /// </summary>
    IEnumerator StartTexturePreparation(string path)
    {

        WWW www = new WWW("file://" + path);

        yield return www;

        TextureWizard.LoadTexture(www.texture, path);

        if (TextureWizard.PreparationReusable(overlap, SaveGameManager.state.seed, path))
        {
            // With a reused cut, progress switches to placing mode at once.
            progress.ReportingMode = ProgressReporterBehaviour.Mode.PLACE;
            started = true;
            FinishCutting();
            www.Dispose();
            www = null;
        }
        else
        {
            TextureWizard.Reset();
            cutting = true;
            TextureWizard.StartTexturePreparation(overlap, SaveGameManager.state.seed);
            www.Dispose();
            www = null;
        }
        started = true;

        hint.IsInitializedHintSize = true;
    }


    void OnDestroy()
    {
        // Stops Prepare or texture loading so they cannot touch objects released below.
        StopAllCoroutines();

        // Left before Prepare ran, there is nothing to clean up.
        if (puzzleStack == null)
            return;
        puzzleStack.Dispose();
        puzzleStack = null;
        // Left while still placing, the slots not reached yet are empty.
        for (int i = 0; i < puzzlePieces.Length; ++i)
        {
            if (puzzlePieces[i] != null)
                puzzlePieces[i].Dispose();
        }
        puzzlePieces = null;
        // Detaches the shared mapped texture from both materials before the atlas components are
        // destroyed.
        _pieceAtlas.spriteMaterial.mainTexture = null;
        _pieceAtlas.spriteMaterial = null;
        _pieceAtlasForFlash.spriteMaterial.mainTexture = null;
        _pieceAtlasForFlash.spriteMaterial = null;
        Destroy(_pieceAtlas);
        Destroy(_pieceAtlasForFlash);

    }

    /// <summary>
    /// Works only between the end of StartTexturePreparation (started) and FinishPlacing (_ready).
    /// Both blocks can run in one frame: when the cut completes, FinishCutting sets placing, which
    /// ends the cut loop, and the placing block then proceeds in the same frame.
    /// </summary>
    void Update()
    {

        if (!_ready && started)
        {
            if (cutting)
            {
                int cutsPerFrame = MAX_CUTS_PER_FRAME;
                while (--cutsPerFrame > 0 && !placing)
                {
                    if (!TextureWizard.IncrementalPreparation())
                    {
                        // Progress is (placed + 1) / size; with 100 pieces and placed at 49, it
                        // reports 0.5.
                        progress.Refresh((1f * placed + 1) / getSize());
                    }
                    else
                    {
                        FinishCutting();
                    }
                }
            }

            if (placing)
            {
                int putsPerFrame = MAX_PUTS_PER_FRAME;
                while (--putsPerFrame > 0 && !_ready)
                {
                    if (!IncrementalPlacing())
                    {

                        progress.Refresh((1f * placed + 1) / getSize());
                    }
                    else
                    {
                        FinishPlacing();
                        // Expects SetButtonFilter to have been called before placing ends.
                        _buttonFilterBehavior.ChangeStateButtonFilter();
                    }
                }
            }
        }

    }

    void FinishCutting()
    {
        hint.SetTexture(TextureWizard.originalTexture);
        cutting = false;
        placed = -1;
        placing = true;
    }

    /// <summary>
    /// Creates one piece per call in the next slot and registers it with the save state; only a new
    /// game rotates it randomly. Returns true once all slots are filled: with 100 pieces, calls
    /// create indices 0 to 99, and the 101st call, with placed at 100, returns true.
    /// </summary>
    bool IncrementalPlacing()
    {
        if (++placed < getSize())
        {
            puzzlePieces[placed] = new PuzzlePiece(this, placed, containerScroller);
            SaveGameManager.state.AddPiece(placed, puzzlePieces[placed]);

            if(GameState.isStartedNewGame)
                 puzzlePieces[placed].pieceRotation.RotateRandom();
            
            if (placed == 0)
                PrepareScroller();
            
            return false;
        }
        return true;
    }

    void FinishPlacing()
    {
        // The order below matters: pieces are shuffled in the scroller before collectGroups locks
        // the field pieces and rebuilds groups, and the save is written only after that.
        _pieceAtlas.MarkSpriteListAsChanged();

        shuffleMembers(); // trying to reproduce the original scroller arrangement
        collectGroups();
        
        Debug.Log("Initialized: " + Development.ReportTime());

        progress.HideMe();

        SaveGameManager.UpdateAndSave();

        placing = false;
        _ready = true;
        AssemblePageUIManager.instance.BroadcastMessage("PuzzleLoaded");
        // A new game always turns the filter on, while a restored game uses the saved setting.
        AssemblePageUIManager.instance.BroadcastMessage("SwitchFilterState", GameState.isStartedNewGame ? true : SaveGameManager.state.filterEnabled);

        scrollerScrollView.ResetPosition();
        music.enabled = true;
        Statistics.TrackGameStart(GameState.isStartedNewGame, GameState.PictureSetAlias, GameState.getPiecesCount(), GameState.GetIndex(), GameState.GetRotation());
    }

    public float getOverlap()
    {
        return overlap;
    }

    public int getSize()
    {
        return PuzzleGrid.X * PuzzleGrid.Y;
    }

    public PuzzlePiece[] getPieces()
    {
        return puzzlePieces;
    }

    /// <summary>
    /// Returns pieces in the order of list; an index outside the array throws.
    /// </summary>
    public PuzzlePiece[] getPieces(int[] list)
    {
        PuzzlePiece[] array = new PuzzlePiece[list.Length];
        int counter = 0;
        foreach (int index in list)
        {
            array[counter] = puzzlePieces[index];
            counter++;
        }
        return array;
    }

    /// <summary>
    /// Returns true if any listed piece is locked, and false for an empty list.
    /// </summary>
    public bool getPiecesLockedStatus(int[] list)
    {
        foreach (int index in list)
        {
            if (puzzlePieces[index].locked)
            {
                return true; // one is enough
            }
        }
        return false;

    }

    /// <summary>
    /// Runs the completion sequence at most once, when the stack reports a single active group;
    /// later calls return false because isFinished is already set. It needs SetToolbarHolder to
    /// have been called.
    /// </summary>
    public bool finished()
    {
        if (!isFinished && puzzleStack.getActiveGroupsCount() == 1)
        {
            IsPuzzleFinished = isFinished = true;
            arrangeCompletedPieces();
            SaveGameManager.state.completed = true;
            SaveGameManager.state.rotation = GameState.GetRotation();
            SaveGameManager.UpdateAndSave();

            _altToolbarHolder.ShowAlternativeToolbarHolder();

            finishSplash.ShowMe();
            containerFieldPanel.gameObject.SetActive(false);
            Statistics.TrackGameComplete(GameState.PictureSetAlias, GameState.getPiecesCount(), GameState.GetIndex(), GameState.GetRotation());
            return true;
        }
        else return false;
    }

    /// <summary>
    /// Turns each piece back to normal rotation, moves it to the home coordinates given by its ID
    /// and disables dragging.
    /// </summary>
    private void arrangeCompletedPieces()
    {
        for(int i=0; i<getSize(); ++i)
        {
            puzzlePieces[i].pieceRotation.RotateToNormal();
            puzzlePieces[i].setCoordinates(puzzlePieces[i].getID());
            puzzlePieces[i].draggable.disableDrag();
        }
    }

    /// <summary>
    /// Shuffles only pieces parented to the scroller, and only when there are more than two. Each
    /// step picks a random remaining piece, gives it the next sibling index and an x of spawn times
    /// 50, then removes it from the list. With 5 pieces, the picks get x values 0, 50, 100, 150 and
    /// 200, and the grid then repositions them.
    /// </summary>
    public void shuffleMembers()
    {

        // steal from panel 
        List<Transform> toShuffle = new List<Transform>();
        int length = 0;
        for (int i = 0; i < piecesCount; ++i)
        {
            Transform par = puzzlePieces[i].getGo().transform;
            if (par.parent.Equals(containerScroller.transform))
            {
                toShuffle.Add(par);
                ++length;
            }
        }

        // shuffle
        if (length > 2)
        {
            int spawn = 0;
            for (int i = length; i > 0; --i)
            {
                int rand = Random.Range(0, i);
                Transform toRandom = toShuffle[rand];
                toRandom.SetSiblingIndex(spawn);
                // stag localpos fix 
                toRandom.localPosition = new Vector3(spawn * 50f,
                    toRandom.localPosition.y, toRandom.localPosition.z);
                ++spawn;
                toShuffle.Remove(toRandom);
            }
        }

        scrollerGrid.Reposition();
        scrollerScrollView.ResetPosition();
    }

    /// <summary>
    /// For each piece on the field, locks it first and then lets its group gather neighbours, using
    /// the offset between its current coordinates and its home cell from its ID. Layering is
    /// rebuilt afterwards and completion is checked.
    /// </summary>
    void collectGroups()
    {
        

        foreach (PuzzlePiece p in puzzlePieces)
        {
            if (p.onField)
            {
                p.TryToLock(); // first 
                p.getGroup().catchNeighbors(p.getCoordinates() - PuzzleGrid.indexToCoordinates(p.getID()));
            }
        }
        zUpdate();
        finished();
    }

    /// <summary>
    /// Calls the stack's three layering steps in a fixed order: refresh the group list, then
    /// pullSmallGroupsUp, then rearrangePieces.
    /// </summary>
    public void zUpdate()
    {
        puzzleStack.updateGroupsList();
        puzzleStack.pullSmallGroupsUp();
        puzzleStack.rearrangePieces();
    }

    public void setFieldSize()
    {
        AssemblePageUIManager.instance.BroadcastMessage("ResizeField", GetCorners(containerFieldPanel)); // update strip corners
    }

    /// <summary>
    /// Returns the world-space bounds of the widgets under trans as four corners, in the order
    /// min-min, min-max, max-max and max-min, with z set to 0. PuzzleGrid reads index 0 as the
    /// minimum corner and index 2 as the maximum.
    /// </summary>
    public Vector3[] GetCorners(Transform trans)
    {
        Bounds bounds = NGUIMath.CalculateAbsoluteWidgetBounds(trans);
        Vector3 min = bounds.min; // it is update with res
        Vector3 max = bounds.max;

        Vector3[] array = new Vector3[4];
        array[0] = new Vector3(min.x, min.y);
        array[1] = new Vector3(min.x, max.y);
        array[2] = new Vector3(max.x, max.y);
        array[3] = new Vector3(max.x, min.y);
        return array;
    }

    public ButtonFilterBehaviour GetBtnFilter
    {
        get { return _buttonFilterBehavior; }
    }

}
