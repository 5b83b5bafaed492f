using UnityEngine;

namespace uxLib.Social
{
    internal class ShareUtil_Android : ShareUtil
    {
        private AndroidJavaClass _bridge;
        protected internal ShareUtil_Android()
            : base()
        {
            _bridge = new AndroidJavaClass("com.uxlib.base.sharing.ShareUtil");
        }

        public override bool IsSupported
        {
            get { return true; }
        }
        
        /// <summary>
        /// share function call sharing function of android library
        /// </summary>
        /// <param name="text">is the text you want to share</param>
        /// <param name="tex">is the image you want to share can be null</param>
        public override void Share(string text, Texture2D tex = null)
        {
            // Returns without a call when both text and image are missing; with an image, the text
            // may still be null or empty.
            if (string.IsNullOrEmpty(text) && tex == null)
            {
                return;
            }

            if (tex == null)
            {
                _bridge.CallStatic("shareText", text);
            }
            else
            {
                // The texture is sent as PNG bytes, and EncodeToPNG needs a readable texture.
                byte[] bytes = tex.EncodeToPNG();
                _bridge.CallStatic("shareTextAndRawPng", text, bytes);
            }
        }

    }
}
