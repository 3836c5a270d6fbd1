/// <summary>
/// Sizes shared by the puzzle's elements.
/// </summary>
public static class PuzzleElement
{
    /// <summary>
    /// The side, in UI pixels, of a piece while it waits in the scroller.
    /// </summary>
    public static int presetPieceSizeWhenOnScroller = 100;
}
