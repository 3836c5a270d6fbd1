/*
 * Tests of puzzle play on the first BrightColors picture: cutting the picture, dropping, locking
 * and merging pieces, finishing, saving and continuing, turning pieces, the hint and its zoom,
 * leaving while loading, and reusing a prepared cut. ChoosePicture sets GameState and clears saved
 * games before PuzzleScene.Load builds the level. A continued game is made by Engine.Reset and a
 * second Load with isStartedNewGame false, which restores what the first run saved.
 */
using System.Linq;
using DLC;
using PuzzleGame.Game.Piece;
using UnityEngine;
using Xunit;

public class PuzzleTests : EngineTest
{
    /// <summary>
    /// The mode is stored as the saved game's difficulty (mode 1 is saved as 1).
    /// </summary>
    static void ChoosePicture(int mode)
    {
        RunLoader();
        GameState.PictureSetAlias = "BrightColors";
        GameState.SetIndex(0);
        GameState.Mode = mode;
        GameState.isStartedNewGame = true;
        SaveGameManager.Reset();
    }

    [Fact]
    public void PiecesDroppedInTheirCellsLockMergeAndFinishThePuzzle()
    {
        ChoosePicture(0);
        PuzzleScene scene = PuzzleScene.Load();
        // Mode 0 cuts 12 pieces, all starting off the field in the grid, with 12 sprites in the
        // atlas.
        Assert.Equal(12, scene.Puzzle.getSize());
        Assert.All(scene.Puzzle.getPieces(), p => Assert.False(p.onField));
        Assert.All(scene.Puzzle.getPieces(), p => Assert.Equal(scene.Grid.transform, p.getGo().transform.parent));
        Assert.Equal(12, scene.Puzzle.GetAtlas().spriteList.Count);
        // The cut left the margins between pieces transparent and the cells opaque.
        Texture2D mapped = TextureWizard.mappedTexture;
        Assert.True(mapped.GetPixels32().Count(c => c.a == 0) > 0);
        // More than a quarter of the cut texture is fully opaque.
        Assert.True(mapped.GetPixels32().Count(c => c.a == 255) > mapped.width * mapped.height / 4);

        scene.DropInOwnCell(scene.Piece(0));
        Assert.True(scene.Piece(0).locked);
        Assert.True(scene.Piece(0).draggable.isDisabled);

        // A new game shows only the border pieces in the scroller; the filter button shows them all.
        Assert.False(scene.Piece(5).getGo().activeSelf);
        UICamera.Click(scene.Filter.gameObject);
        Assert.True(scene.Piece(5).getGo().activeSelf);
        // Showing all pieces turns the saved filter off.
        Assert.False(SaveGameManager.state.filterEnabled);

        // Two neighbours dropped one cell to the right of their own cells join, but do not lock.
        scene.Drop(scene.Piece(5), PuzzleGrid.indexToCoordinates(6));
        scene.Drop(scene.Piece(6), PuzzleGrid.indexToCoordinates(7));
        Assert.Same(scene.Piece(5).getGroup(), scene.Piece(6).getGroup());
        Assert.False(scene.Piece(5).locked);
        // Moving the group moves both; in place they lock.
        scene.DropInOwnCell(scene.Piece(5));
        // Dropping piece 5 in its own cell brings its group member, piece 6, into cell 6.
        Assert.Equal(PuzzleGrid.indexToCoordinates(6), scene.Piece(6).getCoordinates());
        Assert.True(scene.Piece(6).locked);

        // The unlocked pieces are copied first; the game is unfinished before every drop and
        // finished after the last.
        foreach (PuzzlePiece piece in scene.Puzzle.getPieces().Where(p => !p.locked).ToArray())
        {
            Assert.False(scene.Puzzle.IsGameFinished);
            scene.DropInOwnCell(piece);
        }
        Assert.True(scene.Puzzle.IsGameFinished);
        Assert.True(Puzzle.IsPuzzleFinished);
        Assert.True(SaveGameManager.state.completed);
        Assert.True(scene.Congratulations.gameObject.activeSelf);
        // After the finish the back key leads to the previous scene.
        Assert.Equal(BackButtonHelper.BACK_BUTTON_STATE.LOAD_PREVIOUSSCENE, BackButtonHelper.CurrentState);
    }

    [Fact]
    public void HalfDoneGameComesBackTheSameAfterANewStart()
    {
        ChoosePicture(1);
        GameState.SetRotation(true);
        PuzzleScene scene = PuzzleScene.Load();
        int size = scene.Puzzle.getSize();
        // The cut's pixels are kept to compare with the cut made after the new start.
        Color32[] cut = TextureWizard.mappedTexture.GetPixels32();
        UICamera.Click(scene.Filter.gameObject);
        scene.PlaceUpright(scene.Piece(0));
        scene.Drop(scene.Piece(1), PuzzleGrid.indexToCoordinates(2));
        // Piece 1 lies one cell to the right of its own and is not locked.
        Vector2 placed = scene.Piece(1).getCoordinates();
        // A tap turns a piece that lies in the scroller.
        PuzzlePiece loose = scene.Puzzle.getPieces().Last(p => !p.onField);
        RotationDirection before = loose.pieceRotation.Direction;
        UICamera.Click(loose.getGo());
        Engine.Frames(15);
        RotationDirection turned = loose.pieceRotation.Direction;
        Assert.NotEqual(before, turned);

        // A new start: the level's objects are gone, the statics are new and the picture is cut
        // again; the game is continued.
        Engine.Reset();
        PieceRotation.IsRotationEnabled = false;
        SetStatic(typeof(TextureWizard), "_path", null);
        // isStartedNewGame false makes Load continue the saved game.
        GameState.isStartedNewGame = false;
        scene = PuzzleScene.Load();
        Assert.Equal(size, scene.Puzzle.getSize());
        Assert.Equal(cut, TextureWizard.mappedTexture.GetPixels32());
        Assert.True(scene.Piece(0).locked);
        Assert.True(scene.Piece(1).onField);
        Assert.False(scene.Piece(1).locked);
        Assert.Equal(placed, scene.Piece(1).getCoordinates());
        // Pieces 0 and 1 are on the field, so every other piece, size − 2 of them, is in the
        // scroller.
        Assert.Equal(size - 2, scene.Puzzle.getPieces().Count(p => !p.onField));
        // The loose piece's turn is kept across the new start.
        Assert.Equal(turned, scene.Piece(loose.getID()).pieceRotation.Direction);

        SavedGameFile started = SaveGameManager.LoadSavedGamesList().Single();
        Assert.Equal("BrightColors", started.packageCode);
        Assert.Equal(1, started.difficulty);
        // The single saved game holds the pack, difficulty 1 and rotation, and is not completed.
        Assert.True(started.rotation);
        Assert.False(started.completed);

        // The continued game turns and can be finished.
        foreach (PuzzlePiece piece in scene.Puzzle.getPieces().Where(p => !p.locked).ToArray())
        {
            scene.PlaceUpright(piece);
        }
        Assert.True(scene.Puzzle.IsGameFinished);
    }

    [Fact]
    public void RotatedPieceLocksOnlyOnceTurnedUpright()
    {
        ChoosePicture(0);
        GameState.SetRotation(true);
        PuzzleScene scene = PuzzleScene.Load();
        // Before the filter is clicked only border pieces are shown, so a turned border piece is
        // chosen.
        PuzzlePiece piece = scene.Puzzle.getPieces().First(p => !p.pieceRotation.IsNormal && p.isBorderPiece());

        scene.DropInOwnCell(piece);
        Assert.True(piece.onField);
        Assert.False(piece.locked);
        // A turned piece needs at most three taps to be upright; the fourth is a bound.
        for (int turns = 0; turns < 4 && !piece.pieceRotation.IsNormal; turns++)
        {
            UICamera.Click(piece.getGo());
            Engine.Frames(15);
        }
        Assert.True(piece.pieceRotation.IsNormal);
        Assert.True(piece.locked);

        // A drag that ends where it began turns a loose piece like a tap.
        UICamera.Click(scene.Filter.gameObject);
        PuzzlePiece other = scene.Puzzle.getPieces().First(p => !p.onField && !p.pieceRotation.IsNormal);
        scene.DropInOwnCell(other);
        RotationDirection before = other.pieceRotation.Direction;
        Vector2 at = scene.ScreenOf(other.getGo().transform.position);
        UICamera.Press(other.getGo(), at);
        // A drag of 1 pixel and back ends where it began.
        UICamera.Drag(at + new Vector2(0f, 1f));
        UICamera.Drag(at);
        UICamera.Release(scene.Field.gameObject);
        Engine.Frames(15);
        Assert.NotEqual(before, other.pieceRotation.Direction);

        // A locked piece no longer turns.
        UICamera.Click(piece.getGo());
        Engine.Frames(15);
        Assert.True(piece.pieceRotation.IsNormal);
    }

    [Fact]
    public void HintAndWholePictureViewShowThePicture()
    {
        ChoosePicture(0);
        PuzzleScene scene = PuzzleScene.Load();
        // The hint shows the picture's original texture.
        Assert.Same(TextureWizard.originalTexture, scene.Hint.hintImage.GetTexture());

        UICamera.Click(scene.Hint.gameObject);
        // The hint's visibility is saved, and its alpha is 1 when shown and 0 when hidden.
        Assert.True(SaveGameManager.state.hintVisible);
        Assert.Equal(1f, scene.Hint.hintImage.GetComponent<UITexture>().color.a);
        UICamera.Click(scene.Hint.gameObject);
        Assert.Equal(0f, scene.Hint.hintImage.GetComponent<UITexture>().color.a);

        UIToggle whole = Add<UIToggle>("Whole Picture", scene.Root.transform);
        ButtonCompleteBehavior complete = whole.gameObject.AddComponent<ButtonCompleteBehavior>();
        EventDelegate.Add(whole.onChange, complete.ChangeStatePicture);
        Engine.Frames(1);
        UICamera.Click(whole.gameObject);
        // The whole-picture view hides the field and shows the hint at full alpha.
        Assert.False(scene.Field.gameObject.activeSelf);
        Assert.Equal(1f, scene.Hint.hintImage.GetComponent<UITexture>().color.a);
        UICamera.Click(whole.gameObject);
        Assert.True(scene.Field.gameObject.activeSelf);

        // The zoom buttons widen the hint window by a share of its smallest width, so going back a
        // step gives back the width of that step.
        GameObject window = new GameObject("Size Preview Window");
        // The window stays inactive until its fields are set.
        window.SetActive(false);
        SizePreviewWindow zoom = window.AddComponent<SizePreviewWindow>();
        zoom.SliderChangeSize = Add<UISlider>("Slider", window.transform);
        zoom.SliderChangeSize.numberOfSteps = 5;
        zoom.SliderChangeSize.value = 0f;
        zoom.SliderChangeSize.foregroundWidget = Add<UIWidget>("Foreground", window.transform);
        zoom.LoupeIncrease = Add<UIButton>("Increase", window.transform);
        zoom.LoupeDecrease = Add<UIButton>("Decrease", window.transform);
        zoom.btnClose = Add<UIWidget>("Close", window.transform);
        zoom.DownPart = Add<UIWidget>("Down Part", window.transform);
        zoom.DownPart.width = 553;
        zoom.WindowChange = Add<UITexture>("Window", window.transform);
        zoom.hintImage = scene.Hint.hintImage;
        zoom.hintImage.IsInitializedHintSize = true;
        window.SetActive(true);
        Engine.Frames(1);
        // The window starts 500 wide.
        Assert.Equal(500, zoom.WindowChange.width);
        zoom.IncreaseSizeWindow();
        int oneStep = zoom.WindowChange.width;
        Assert.True(oneStep > 500);
        zoom.IncreaseSizeWindow();
        zoom.DecreaseSizeWindow();
        Assert.Equal(oneStep, zoom.WindowChange.width);
    }

    [Fact]
    public void LeavingThePuzzleWhileItLoadsEndsWithoutAnError()
    {
        ChoosePicture(0);
        // Left before it began preparing, then with its pieces not placed yet.
        PuzzleScene scene = PuzzleScene.Load(false);
        Engine.Frames(1);
        Object.Destroy(scene.Puzzle.gameObject);
        Engine.Frames(2);
        scene = PuzzleScene.Load(false);
        // Waits until the pieces exist, but before they are placed.
        Assert.True(Engine.RunUntil(() => scene.Puzzle.getPieces() != null, 10));
        Object.Destroy(scene.Puzzle.gameObject);
        Engine.Frames(2);
        // Neither exit logs an exception.
        Assert.DoesNotContain(Debug.Lines, l => l.Key == LogType.Exception);
    }

    [Fact]
    public void AnotherPictureWithTheSameGridAndSeedIsCutAgain()
    {
        ChoosePicture(0);
        PuzzleScene.Load();
        string first = Content.GetPictureSet("BrightColors").Pictures[0].TexturePath;
        string second = Content.GetPictureSet("BrightColors").Pictures[1].TexturePath;
        int seed = SaveGameManager.state.seed;
        // The cut made for the first picture, with 0.5 and the saved seed, can be reused for that
        // picture but not after the second picture's texture is loaded.
        Assert.True(TextureWizard.PreparationReusable(0.5f, seed, first));
        TextureWizard.LoadTexture(TextureWizard.originalTexture, second);
        Assert.False(TextureWizard.PreparationReusable(0.5f, seed, second));
    }

    [Fact]
    public void RestoredTurnedPieceKeepsItsCellWhenTurnedAgain()
    {
        ChoosePicture(0);
        GameState.SetRotation(true);
        PuzzleScene scene = PuzzleScene.Load();
        UICamera.Click(scene.Filter.gameObject);
        PuzzlePiece piece = scene.Puzzle.getPieces().First(p => !p.pieceRotation.IsNormal);
        // A cell five past the piece's own, wrapping: with 12 pieces, id 9 gives (9 + 5) % 12 = 2.
        Vector2 cell = PuzzleGrid.indexToCoordinates((piece.getID() + 5) % scene.Puzzle.getSize());
        scene.Drop(piece, cell);
        RotationDirection turned = piece.pieceRotation.Direction;

        Engine.Reset();
        GameState.isStartedNewGame = false;
        scene = PuzzleScene.Load();
        piece = scene.Piece(piece.getID());
        Assert.Equal(cell, piece.getCoordinates());
        Assert.Equal(turned, piece.pieceRotation.Direction);
        UICamera.Click(piece.getGo());
        Engine.Frames(15);
        Assert.NotEqual(turned, piece.pieceRotation.Direction);
        // After the restore, a tap turns the piece again and leaves it in its cell.
        Assert.Equal(cell, piece.getCoordinates());
    }
}
