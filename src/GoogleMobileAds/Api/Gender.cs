namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents the gender of the user.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Device's gender is unknown.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Device's user is male.
        /// </summary>
        Male = 1,

        /// <summary>
        /// Device's user is female.
        /// </summary>
        Female = 2,
    }
}
