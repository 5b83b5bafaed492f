// Stand-in for the Facebook SDK for Unity (Facebook.Unity: FB, AccessToken, the result interfaces and delegates):
// a sign-in service that is never reachable here. It initialises at once and is never logged in; a login
// answers cancelled and every other request answers with an error. Callbacks are called at once.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET, POST, DELETE }

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IGraphResult : IResult
	{
		IList<object> ResultList { get; }
		Texture2D Texture { get; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get { return null; } }

		public string TokenString { get; private set; }
		public string UserId { get; private set; }
	}

	// The one answer this service gives: cancelled, or failed with an error.
	public class ResultContainer : ILoginResult, IGraphResult
	{
		public const string NotAvailable = "Facebook is not available";

		public string Error { get; private set; }
		public bool Cancelled { get; private set; }
		public string RawResult { get { return null; } }
		public IDictionary<string, object> ResultDictionary { get { return null; } }
		public AccessToken AccessToken { get { return null; } }
		public IList<object> ResultList { get { return null; } }
		public Texture2D Texture { get { return null; } }

		internal static ResultContainer Cancel() {
			return new ResultContainer { Cancelled = true };
		}

		internal static ResultContainer Fail() {
			return new ResultContainer { Error = NotAvailable };
		}
	}

	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn {
			get { return false; }
		}

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null) {
			IsInitialized = true;
			if (onInitComplete != null)
				onInitComplete();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) {
			if (callback != null)
				callback(ResultContainer.Cancel());
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) {
			if (callback != null)
				callback(ResultContainer.Cancel());
		}

		public static void LogOut() {
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null) {
			if (callback != null)
				callback(ResultContainer.Fail());
		}
	}
}
