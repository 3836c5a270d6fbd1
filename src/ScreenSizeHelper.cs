using UnityEngine;

public static class ScreenSizeHelper
{
    /// <summary>
    /// Screens with a diagonal under this many inches are phones.
    /// </summary>
    private const float PhoneDiagonalInches = 7f;

    /// <summary>
    /// True on a phone-size screen, which gets the phone layout: 5 difficulty modes, the small
    /// banner and an 800x660 root.
    /// </summary>
    public static bool NeedChangeScreenSize()
    {
        if (Screen.dpi <= 0f)
        {
            return false;
        }
        float diagonal = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / Screen.dpi;
        return diagonal < PhoneDiagonalInches;
    }
}
