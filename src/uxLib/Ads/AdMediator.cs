using System.Collections.Generic;

namespace uxLib.Ads
{
    /// <summary>
    /// Ad mediation: for each placement, the ad networks asked in turn.
    /// Clearing a placement's cycle stops its ads.
    /// </summary>
    public class AdMediator
    {
        private static AdMediator _instance;

        public static AdMediator Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AdMediator();
                }
                return _instance;
            }
        }

        private readonly Dictionary<AdTypes, List<string>> _cycles = new Dictionary<AdTypes, List<string>>();

        private AdMediator()
        {
        }

        /// <summary>
        /// The names of the ad networks asked in turn for that placement (none here: no ad network is linked).
        /// </summary>
        public List<string> GetEntriesCycle(AdTypes type)
        {
            List<string> cycle;
            if (!_cycles.TryGetValue(type, out cycle))
            {
                cycle = new List<string>();
                _cycles.Add(type, cycle);
            }
            return cycle;
        }
    }
}
