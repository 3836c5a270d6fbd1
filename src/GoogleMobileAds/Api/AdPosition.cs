namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents the possible positions for ad views attached to the screen.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Aligns the ad view to the top of the screen.
        /// </summary>
        Top = 0,

        /// <summary>
        /// Aligns the ad view to the bottom of the screen.
        /// </summary>
        Bottom = 1,

        /// <summary>
        /// Aligns the ad view to the top left of the screen.
        /// </summary>
        TopLeft = 2,

        /// <summary>
        /// Aligns the ad view to the upper right of the screen.
        /// </summary>
        TopRight = 3,

        /// <summary>
        /// Aligns the ad view to the bottom left of the screen.
        /// </summary>
        BottomLeft = 4,

        /// <summary>
        /// Aligns the ad view to the bottom right of the screen.
        /// </summary>
        BottomRight = 5,

        /// <summary>
        /// Centers the ad view on the screen.
        /// </summary>
        Center = 6,
    }
}
