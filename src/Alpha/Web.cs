/*
 * Downloads a URL's text in a coroutine on a helper object, created on demand, and passes it to a
 * callback; an empty body is reported as null.
 */
using UnityEngine;
using System;
using System.Collections;

namespace Alpha
{
    /// <summary>
    /// Web helper.
    /// </summary>
    public class Web : MonoBehaviour
    {
        private static Web _instance;

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        private static Web instance
        {
            get
            {
                // Created on first use and kept across scene loads, so pending downloads are not
                // cut off by scene changes.
                if (_instance == null)
                {
                    _instance = new GameObject("Web").AddComponent<Web>();
                    DontDestroyOnLoad(_instance.gameObject);
                }
                return _instance;
            }
        }

        public static void GetText(string url, Action<string> callback)
        {
            instance.StartCoroutine(GetHtmlStreamAsync(url, callback));
        }
        
        private static IEnumerator GetHtmlStreamAsync(string url, Action<string> callBack)
        {
            WWW req = new WWW(url);
            yield return req;
            // The text is read before Dispose; callers receive null instead of an empty string.
            string str = req.text == string.Empty ? null : req.text;
            req.Dispose();
            if (callBack != null)
                callBack(str);
        }
    }
}
