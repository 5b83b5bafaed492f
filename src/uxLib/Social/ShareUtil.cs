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
	                _instance = new ShareUtil_Android();
	            }
	            return _instance;
	        }
	    }
	}
}
