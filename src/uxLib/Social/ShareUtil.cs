/*
 * Abstract sharing API with a lazily created singleton. The first Instance access builds the
 * Android implementation on Android; elsewhere it builds a fallback whose IsSupported is false.
 */
using UnityEngine;

namespace uxLib.Social
{
	public abstract class ShareUtil
	{
		protected ShareUtil() 
		{
		}

		public abstract bool IsSupported { get; }

	    public abstract void Share(string text, Texture2D tex = null);

	    private static ShareUtil _instance;

	    public static ShareUtil Instance
	    {
	        get
	        {
	            if (_instance == null)
	            {
	                _instance = Application.platform == RuntimePlatform.Android ? new ShareUtil_Android() : new ShareUtil_NA();
	            }
	            return _instance;
	        }
	    }
	}
}
