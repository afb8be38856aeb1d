namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The position of a banner on the screen.
    /// </summary>
    public enum AdPosition
    {
        Top = 0,
        /// <summary>
        /// Members count on from 0, so Bottom is 1 and Center is 6.
        /// </summary>
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center
    }
}
