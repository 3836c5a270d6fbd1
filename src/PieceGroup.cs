using UnityEngine;

/// <summary>
/// Pieces joined on the field: they move together and share their offset from their own cells.
/// </summary>
public class PieceGroup
{
    private readonly Puzzle puzzle;
    public int[] members;

    public PieceGroup(Puzzle puzzle, int id)
    {
        this.puzzle = puzzle;
        members = new[] { id };
    }

    public PuzzlePiece[] getMemberPieces()
    {
        return puzzle.getPieces(members);
    }

    /// <summary>
    /// Joins every upright neighbour on the field that lies at the same offset from its own cell,
    /// and the neighbours' groups with them; a group with a locked piece locks whole.
    /// </summary>
    public void catchNeighbors(Vector2 offset)
    {
        PuzzlePiece[] pieces = puzzle.getPieces();
        bool joined = true;
        while (joined)
        {
            joined = false;
            foreach (int member in members)
            {
                if (!pieces[member].pieceRotation.IsNormal)
                {
                    return;
                }
                foreach (int step in PuzzleGrid.getNeighborsMap(member))
                {
                    PuzzlePiece neighbor = pieces[member + step];
                    if (neighbor == null || neighbor.getGroup() == this || !neighbor.onField || !neighbor.pieceRotation.IsNormal
                        || neighbor.getCoordinates() - PuzzleGrid.indexToCoordinates(member + step) != offset)
                    {
                        continue;
                    }
                    Join(neighbor.getGroup());
                    joined = true;
                    break;
                }
                if (joined)
                {
                    break;
                }
            }
        }

        if (puzzle.getPiecesLockedStatus(members))
        {
            foreach (PuzzlePiece piece in getMemberPieces())
            {
                piece.TryToLock();
            }
        }
    }

    private void Join(PieceGroup other)
    {
        foreach (PuzzlePiece piece in other.getMemberPieces())
        {
            piece.setGroup(this);
        }
        members = ArrayWizard.Merge(members, other.members);
    }
}
