using UnityEngine;

namespace uxLib
{
    /// <summary>
    /// Android implementation of <see cref="uxFoundation"/>: the native foundation object of the uxLib plugin.
    /// </summary>
    internal class uxFoundation_Android : uxFoundation
    {
        public uxFoundation_Android() : base()
        { }

        protected override void CreateNativeInstance()
        {
            using (var jc = new AndroidJavaClass("com.uxlib.base.uxFoundation"))
            {
                _bridge.Ptr = jc.CallStatic<AndroidJavaObject>("getInstance");
            }
        }

        protected override void DestroyNativeInstance()
        {
            _bridge.Ptr = null;
        }

        protected override void StartSdkImpl()
        {
            _bridge.Ptr.Call("start");
        }
    }
}
