namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Specifies user gender.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Fixed numeric values. Unknown is 0, so it is the default for an unset Gender.
        /// </summary>
        Unknown = 0,
        Male = 1,
        Female = 2,
    }
}
