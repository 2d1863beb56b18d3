namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Enum used to define the location of the ad view.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Default. Ads will be rendered at the top of the screen.
        /// </summary>
        Top,

        /// <summary>
        /// Ads will be rendered at the bottom of the screen.
        /// </summary>
        Bottom,

        /// <summary>
        /// Ad will be rendered as close to the top left of the screen as possible while still being
        /// fully visible.
        /// </summary>
        TopLeft,

        /// <summary>
        /// Ad will be rendered as close to the top right of the screen as possible while still being
        /// fully visible.
        /// </summary>
        TopRight,

        /// <summary>
        /// Ad will be rendered as close to the bottom left of the screen as possible while still
        /// being fully visible.
        /// </summary>
        BottomLeft,

        /// <summary>
        /// Ad will be rendered as close to the bottom right of the screen as possible while still
        /// being fully visible.
        /// </summary>
        BottomRight,

        /// <summary>
        /// Ad will be rendered near the horizontal center of the screen and as close to the top
        /// while still being fully visible.
        /// </summary>
        Center
    }
}
