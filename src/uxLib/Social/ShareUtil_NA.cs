/*
 * Fallback sharing implementation: IsSupported reports false, and Share ignores its arguments.
 */
using UnityEngine;

namespace uxLib.Social
{
    internal class ShareUtil_NA : ShareUtil
    {
        public ShareUtil_NA()
            : base()
        {
        }

        public override bool IsSupported
        {
            get { return false; }
        }

        public override void Share(string text, Texture2D tex = null)
        {

        }
    }
}
