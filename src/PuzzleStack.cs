using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The puzzle's groups in drawing order: large groups below, small groups and loose pieces on top.
/// </summary>
public class PuzzleStack
{
    private Puzzle puzzle;
    private readonly int count;
    private List<PieceGroup> groups = new List<PieceGroup>();

    public PuzzleStack(Puzzle puzzle, int count)
    {
        this.puzzle = puzzle;
        this.count = count;
    }

    /// <summary>
    /// One group left means the puzzle is solved.
    /// </summary>
    public int getActiveGroupsCount()
    {
        updateGroupsList();
        return groups.Count;
    }

    public void updateGroupsList()
    {
        PuzzlePiece[] pieces = puzzle != null ? puzzle.getPieces() : null;
        if (pieces == null || pieces.Length < count || pieces.Any(piece => piece == null))
        {
            groups = new List<PieceGroup>();
            return;
        }
        groups = pieces.Select(piece => piece.getGroup()).Distinct().ToList();
    }

    public void pullSmallGroupsUp()
    {
        groups = groups.OrderByDescending(group => group.members.Length).ToList();
    }

    public void rearrangePieces()
    {
        int depth = 1;
        foreach (PieceGroup group in groups)
        {
            foreach (PuzzlePiece piece in group.getMemberPieces())
            {
                piece.SetDepth(depth++);
            }
        }
    }

    public void Dispose()
    {
        groups.Clear();
        puzzle = null;
    }
}
