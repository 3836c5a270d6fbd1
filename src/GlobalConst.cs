public static class GlobalConst
{
    /// <summary>
    /// Build indices of the levels: the loader, the menu and the puzzle.
    /// </summary>
    public enum SceneName
    {
        Loader = 0,
        StartScene = 1,
        LevelScene = 2
    }
}
