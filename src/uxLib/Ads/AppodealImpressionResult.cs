namespace uxLib.Ads
{
    /// <summary>
    /// How a shown ad ended.
    /// </summary>
    public enum AppodealImpressionResult
    {
        /// <summary>The ad was watched to its end.</summary>
        Finished,
        /// <summary>The ad could not be shown.</summary>
        Failed
    }

    public delegate void AppodealImpressionHandler(object sender, AppodealImpressionResult result);
}
