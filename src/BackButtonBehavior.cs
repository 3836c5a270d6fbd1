using UnityEngine;

/// <summary>
/// The back button of the name bar. It is shown (alpha 1) while a section or My Collection is
/// open, and takes the menu back to its sections.
/// </summary>
public class BackButtonBehavior : MonoBehaviour
{
    public static bool isSectionOpened;
    public static bool isBackMenu;

    public AnimatedAlpha alpha;

    public void alphaChange(int value)
    {
        alpha.alpha = value;
    }

    /// <summary>
    /// Closes the open section or My Collection and shows the sections again.
    /// </summary>
    public void ClickNameMenu()
    {
        PackageSelectorBuilder builder = PackageSelectorBuilder.instance;
        if (builder != null && (isSectionOpened || builder.isMyCollectionActive))
        {
            builder.UpdateSpecialPackagesPosition();
            builder.BackInSection();
        }
        isSectionOpened = false;
        isBackMenu = false;
        alphaChange(0);
    }

    public void Click()
    {
        if (isBackMenu)
        {
            ClickNameMenu();
        }
    }

    void OnClick()
    {
        Click();
    }
}
