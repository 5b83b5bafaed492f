// Stand-in for the Facebook SDK for Unity (Facebook.Unity: FB, the result interfaces and delegates):
// a sign-in service that is never reachable here. It initialises at once and is never logged in; a login
// answers cancelled and every other request answers with an error. Callbacks are called at once.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET, POST }

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IGraphResult : IResult
	{
		Texture2D Texture { get; }
	}

	// The one answer this service gives: cancelled, or failed with an error.
	public class ResultContainer : ILoginResult, IGraphResult
	{
		public const string NotAvailable = "Facebook is not available";

		public string Error { get; private set; }
		public bool Cancelled { get; private set; }
		public IDictionary<string, object> ResultDictionary { get { return null; } }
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
		public static bool IsLoggedIn {
			get { return false; }
		}

		public static void Init(InitDelegate onInitComplete = null) {
			if (onInitComplete != null)
				onInitComplete();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) {
			if (callback != null)
				callback(ResultContainer.Cancel());
		}

		public static void LogOut() {
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null) {
			if (callback != null)
				callback(ResultContainer.Fail());
		}
	}
}
