using UnityEngine;

namespace uxLib.Ads
{
    /// <summary>
    /// Ads singleton. No ad network is linked to this build: no ad is ever loaded,
    /// and a show answers at once that it failed.
    /// </summary>
    public class uxAppodeal : MonoBehaviour
    {
        private static uxAppodeal _instance;

        public static uxAppodeal Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<uxAppodeal>();
                    if (_instance == null)
                    {
                        _instance = new GameObject("uxAppodeal").AddComponent<uxAppodeal>();
                    }
                }
                return _instance;
            }
        }

        public void StartSdk()
        {
            // no ad network to start
        }

        /// <summary>
        /// Is an ad of one of these types ready to be shown?
        /// </summary>
        public bool IsLoaded(AppodealAdType type)
        {
            return false;
        }

        public void ShowAd(AppodealAdType type, AppodealImpressionHandler callback)
        {
            // nothing is loaded: the ad cannot be shown
            if (callback != null) callback(this, AppodealImpressionResult.Failed);
        }

        public void HideBanner()
        {
            // no banner is ever shown
        }
    }
}
