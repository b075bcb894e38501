namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Positions for the banner ad.
    /// </summary>
    public enum AdPosition
    {
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
    }

    /// <summary>
    /// Gender information, possibly provided in an <see cref="AdRequest"/>.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Unknown is value zero, so an unset Gender field reads as Unknown.
        /// </summary>
        Unknown,
        Male,
        Female
    }
}
