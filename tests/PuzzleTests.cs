using System.Linq;
using DLC;
using UnityEngine;
using Xunit;

public class PuzzleTests : EngineTest
{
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
        Assert.Equal(12, scene.Puzzle.getSize());
        Assert.All(scene.Puzzle.getPieces(), p => Assert.False(p.onField));
        Assert.All(scene.Puzzle.getPieces(), p => Assert.Equal(scene.Grid.transform, p.getGo().transform.parent));
        Assert.Equal(12, scene.Puzzle.GetAtlas().spriteList.Count);
        // The cut left the margins between pieces transparent and the cells opaque.
        Texture2D mapped = TextureWizard.mappedTexture;
        Assert.True(mapped.GetPixels32().Count(c => c.a == 0) > 0);
        Assert.True(mapped.GetPixels32().Count(c => c.a == 255) > mapped.width * mapped.height / 4);

        scene.DropInOwnCell(scene.Piece(0));
        Assert.True(scene.Piece(0).locked);
        Assert.True(scene.Piece(0).draggable.isDisabled);

        // A new game shows only the border pieces in the scroller; the filter button shows them all.
        Assert.False(scene.Piece(5).getGo().activeSelf);
        UICamera.Click(scene.Filter.gameObject);
        Assert.True(scene.Piece(5).getGo().activeSelf);
        Assert.False(SaveGameManager.state.filterEnabled);

        // Two neighbours dropped one cell to the right of their own cells join, but do not lock.
        scene.Drop(scene.Piece(5), PuzzleGrid.indexToCoordinates(6));
        scene.Drop(scene.Piece(6), PuzzleGrid.indexToCoordinates(7));
        Assert.Same(scene.Piece(5).getGroup(), scene.Piece(6).getGroup());
        Assert.False(scene.Piece(5).locked);
        // Moving the group moves both; in place they lock.
        scene.DropInOwnCell(scene.Piece(5));
        Assert.Equal(PuzzleGrid.indexToCoordinates(6), scene.Piece(6).getCoordinates());
        Assert.True(scene.Piece(6).locked);

        foreach (PuzzlePiece piece in scene.Puzzle.getPieces().Where(p => !p.locked).ToArray())
        {
            Assert.False(scene.Puzzle.IsGameFinished);
            scene.DropInOwnCell(piece);
        }
        Assert.True(scene.Puzzle.IsGameFinished);
        Assert.True(Puzzle.IsPuzzleFinished);
        Assert.True(SaveGameManager.state.completed);
        Assert.True(scene.Congratulations.gameObject.activeSelf);
        Assert.Equal(BackButtonHelper.BACK_BUTTON_STATE.LOAD_PREVIOUSSCENE, BackButtonHelper.CurrentState);
    }
}
