/*
 * Wraps the Facebook SDK calls. RequestUserData fills User, and RequestScores picks the best score
 * as Leader; both then fetch a picture. Every result arrives later in a callback, so User and
 * Leader stay null until then, and Logout clears them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

// The player's Facebook profile and the friends' best score (turns of the longest rule).
public static class FacebookHelper
{
	public class Profile
	{
		public string Id;
		public string Name;
		public int Score;
		public Texture2D Picture;
	}

	private static readonly string[] PERMISSIONS = { "public_profile", "user_friends" };

	public static Profile User;
	public static Profile Leader;

	public static void Init(InitDelegate callBack)
	{
		FB.Init(callBack);
	}

	public static void Login(FacebookDelegate<ILoginResult> callBack)
	{
		FB.LogInWithReadPermissions(PERMISSIONS, callBack);
	}

	public static void Logout()
	{
		FB.LogOut();
		User = null;
		Leader = null;
	}

	public static void RequestUserData()
	{
		FB.API("/me?fields=id,name,scores", HttpMethod.GET, result =>
		{
			// An error or an empty reply leaves User as it was.
			if (!string.IsNullOrEmpty(result.Error) || result.ResultDictionary == null)
				return;

			Profile user = new Profile();
			user.Id = (string)result.ResultDictionary["id"];
			user.Name = (string)result.ResultDictionary["name"];
			user.Score = BestScore(result.ResultDictionary);
			// User is set before its picture arrives, so Picture is null until that reply comes.
			User = user;
			RequestPicture(user);
		});
	}

	public static void SubmitScores()
	{
		// Nothing is posted until RequestUserData has filled User.
		if (User == null)
			return;

		FB.API("/me/scores?score=" + User.Score, HttpMethod.POST, result =>
		{
			if (!string.IsNullOrEmpty(result.Error))
				Debug.LogWarning("Facebook score not submitted: " + result.Error);
		});
	}

	// The friend with the most turns (the player too) becomes the Leader.
	public static void RequestScores()
	{
		if (!FB.IsLoggedIn)
			return;

		FB.API("/app/scores?fields=score,user", HttpMethod.GET, result =>
		{
			if (!string.IsNullOrEmpty(result.Error) || result.ResultDictionary == null || !result.ResultDictionary.ContainsKey("data"))
				return;

			Profile leader = null;
			foreach (object entry in (List<object>)result.ResultDictionary["data"])
			{
				Dictionary<string, object> score = (Dictionary<string, object>)entry;
				Dictionary<string, object> user = (Dictionary<string, object>)score["user"];
				int value = Convert.ToInt32(score["score"]);
				// The comparison is strict, so ties keep the earlier entry: for scores 12, 15, 15
				// the first 15 wins.
				if (leader == null || value > leader.Score)
					leader = new Profile { Id = (string)user["id"], Name = (string)user["name"], Score = value };
			}

			// When the leader is the player, the existing User object is reused with its picture,
			// and no second picture request is made.
			if (leader != null && User != null && leader.Id == User.Id)
				leader = User;
			else if (leader != null)
				RequestPicture(leader);
			Leader = leader;
		});
	}

	private static int BestScore(IDictionary<string, object> me)
	{
		if (!me.ContainsKey("scores"))
			return 0;
		List<object> data = (List<object>)((Dictionary<string, object>)me["scores"])["data"];
		// Only the first entry under scores is read; 0 when there is none.
		return data.Count == 0 ? 0 : Convert.ToInt32(((Dictionary<string, object>)data[0])["score"]);
	}

	private static void RequestPicture(Profile profile)
	{
		FB.API("/" + profile.Id + "/picture?type=square&width=128&height=128", HttpMethod.GET, result =>
		{
			// On an error, Picture stays as it was.
			if (string.IsNullOrEmpty(result.Error))
				profile.Picture = result.Texture;
		});
	}
}
