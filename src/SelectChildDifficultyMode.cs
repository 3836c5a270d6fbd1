/*
 * Switches the difficulty screen between child mode and the slider. SetVisible turns every
 * ChildModeGameObjectToggler object on and the slider off, or the reverse. Create then numbers the
 * difficulty buttons and marks the one for GameState.Mode.
 */
using UnityEngine;

/// <summary>
/// Child packs choose their difficulty with buttons (ButtonDifficultyBehavior) instead of the
/// slider. The buttons live under objects marked with ChildModeGameObjectToggler.
/// </summary>
public static class SelectChildDifficultyMode
{
    public static void CreateChildDifficulty(bool isChildPackage)
    {
        if (isChildPackage)
        {
            Create();
        }
        else
        {
            Hide();
        }
    }

    public static void Create()
    {
        SetVisible(true);
        if (UIManager.Instance == null)
        {
            return;
        }
        ButtonDifficultyBehavior[] buttons = UIManager.Instance.GetComponentsInChildren<ButtonDifficultyBehavior>(true);
        // Buttons past GameState.TotalModes keep their old parameters; with 6 buttons and 5 modes,
        // buttons 0 to 4 get 0 to 4 and the sixth is left as it was.
        for (int i = 0; i < buttons.Length && i < GameState.TotalModes; i++)
        {
            buttons[i].SetParametrs(i);
        }
        // Applies the current mode again so the new buttons show it.
        UpdateGameMode(GameState.Mode);
    }

    public static void UpdateGameMode(int mode)
    {
        // Stored before the UIManager check, so the mode changes even when there is no UI to
        // update.
        GameState.Mode = mode;
        if (UIManager.Instance == null)
        {
            return;
        }
        foreach (ButtonDifficultyBehavior button in UIManager.Instance.GetComponentsInChildren<ButtonDifficultyBehavior>(true))
        {
            if (button.toggle != null)
            {
                // Every button whose Mode equals mode is switched on and every other one off.
                button.toggle.Set(button.Mode == mode, false);
            }
        }
    }

    public static void Hide()
    {
        SetVisible(false);
    }

    static void SetVisible(bool childMode)
    {
        if (UIManager.Instance == null)
        {
            return;
        }
        foreach (ChildModeGameObjectToggler toggler in UIManager.Instance.GetComponentsInChildren<ChildModeGameObjectToggler>(true))
        {
            toggler.gameObject.SetActive(childMode);
        }
        if (PuzzleDifficultySlider.Instance != null)
        {
            PuzzleDifficultySlider.Instance.gameObject.SetActive(!childMode);
        }
    }
}
