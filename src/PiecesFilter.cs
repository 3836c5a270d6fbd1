using UnityEngine;

/// <summary>
/// The border filter of the scroller: while on, only the border pieces still in the scroller are
/// shown. It receives ButtonFilterBehaviour's ToggleBorderFilterState and keeps the saved state.
/// </summary>
public class PiecesFilter : MonoBehaviour
{
    private Puzzle puzzle;

    public void setPuzzle(Puzzle value)
    {
        puzzle = value;
    }

    public void ToggleBorderFilterState(bool isEnabled)
    {
        SaveGameManager.state.filterEnabled = isEnabled;
        SaveGameManager.Save();
        if (puzzle == null || puzzle.getPieces() == null)
        {
            return;
        }
        foreach (PuzzlePiece piece in puzzle.getPieces())
        {
            if (piece != null && !piece.onField)
            {
                piece.getGo().SetActive(!isEnabled || piece.isBorderPiece());
            }
        }
        puzzle.scrollerGrid.Reposition();
        puzzle.scrollerScrollView.ResetPosition();
    }
}
