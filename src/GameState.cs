using UnityEngine;

/// <summary>
/// The game being chosen or played: the set, the picture among the set's available pictures, the
/// difficulty mode, rotation and whether a new game was asked for.
/// </summary>
public static class GameState
{
    // Columns and rows of each mode; the piece count grows with the mode. Phones use the first 5.
    static readonly int[][] piecesCount =
    {
        new[] { 4, 3 }, new[] { 6, 4 }, new[] { 8, 6 }, new[] { 10, 7 }, new[] { 12, 9 }, new[] { 14, 10 }, new[] { 16, 12 }
    };

    public static readonly string[] NameDifficulty = { "12", "24", "48", "70", "108", "140", "192" };

    static int index;

    public static int TotalModes = 7;
    public static int Mode;
    public static string PictureSetAlias;
    public static bool isStartedNewGame;

    public static int GetIndex()
    {
        return index;
    }

    public static void SetIndex(int value)
    {
        index = value;
    }

    public static int[] getPiecesCount()
    {
        return piecesCount[Mathf.Clamp(Mode, 0, piecesCount.Length - 1)];
    }

    public static bool GetRotation()
    {
        return SettingsManager.GetBoolean(SettingsManager.IsRotationEnabled);
    }

    public static void SetRotation(bool isEnabled)
    {
        SettingsManager.SetBoolean(SettingsManager.IsRotationEnabled, isEnabled);
    }

    /// <summary>
    /// Loads the puzzle level; Puzzle reads the state above when it starts.
    /// </summary>
    public static void StartGame()
    {
        Application.LoadLevel((int)GlobalConst.SceneName.LevelScene);
    }
}
