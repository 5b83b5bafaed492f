using System;

namespace uxLib.Ads
{
    /// <summary>
    /// Kinds of ads; combined, an ad of any of them will do.
    /// </summary>
    [Flags]
    public enum AppodealAdType
    {
        Interstitial = 1,
        SkippableVideo = 2,
        RewardedVideo = 4
    }
}
