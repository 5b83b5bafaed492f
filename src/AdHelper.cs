/*
 * Decides when ads appear and shows them: interstitials on a randomized every-Nth-call schedule,
 * rewarded and skippable videos with a success callback, and a no-ads purchase that removes
 * banners and grants money. Each show mutes music and effects that were on, then restores the
 * earlier mute state in the SDK's completion callback, so the player's own sound settings survive
 * the ad.
 */
using UnityEngine;
using System;
using System.Collections;
using uxLib.Ads;
using Alpha;

public static class AdHelper
{
	/// <summary>
	/// Calls left before the next staged interstitial; -1 means no count has been drawn yet.
	/// </summary>
	static int step = -1;

	public static void ShowStagedInterstitial(float delay = 0.0f)
	{
		if(Player.RealPlayer.IsNoAdsPurchased || Player.RealPlayer.IsMainTutorial || Player.RealPlayer.IsQuestionTutorial || Player.RealPlayer.IsSecondAudienceTutorial || Player.RealPlayer.IsConsulTutorial)
			return;

		// Example: if Range draws 3, the first two calls drop step to 2 and 1 and return, and the
		// third reaches 0, resets to -1 and shows the ad. Range on ints excludes its max.
		if(step == -1)
			step = UnityEngine.Random.Range(GameConfig.StagedInterstitialMin, GameConfig.StagedInterstitialMax);

		if(--step > 0)
			return;

		step = -1;
		ShowInterstitial(delay);
	}

	public static void ShowInterstitial(float delay = 0.0f)
	{
		if(uxAssembly.Instance.CheatMode || Player.RealPlayer.IsNoAdsPurchased)
			return;

		// A delayed call reruns this method without delay after waiting, so the cheat, purchase
		// and loaded checks are made again at that moment.
		if(delay > 0.0f)
		{
			SceneController.Instance.StartCoroutine(ShowInterstitialCoroutine(delay));
			return;
		}

		if(!HasInterstitial)
			return;

		bool bgmMuted = SoundManager.Instance.MuteMusic;
		bool sfxMuted = SoundManager.Instance.MuteSfx;

		if(!bgmMuted)
			SoundManager.Instance.MuteMusic = true;
		if(!sfxMuted)
			SoundManager.Instance.MuteSfx = true;

		// Restores exactly the states saved above, whatever the result.
		uxAppodeal.Instance.ShowAd(AppodealAdType.Interstitial, (sender, res) =>
		{
			SoundManager.Instance.MuteMusic = bgmMuted;
			SoundManager.Instance.MuteSfx = sfxMuted;
		});
	}

	static IEnumerator ShowInterstitialCoroutine(float delay = 0.0f)
	{
		yield return new WaitForSeconds(delay);
		ShowInterstitial(0.0f);
	}

	public static bool HasInterstitial
	{
		get { return uxAppodeal.Instance.IsLoaded(AppodealAdType.Interstitial); }
	}

	public static bool HasRewardedVideo
	{
		get { return uxAppodeal.Instance.IsLoaded(AppodealAdType.RewardedVideo); }
	}

	public static bool HasSkippableVideo
	{
		get { return uxAppodeal.Instance.IsLoaded(AppodealAdType.Interstitial | AppodealAdType.SkippableVideo); }
	}

	public static void ShowRewaredVideo(Action<bool> callback)
	{
		if(!HasRewardedVideo)
		{
			// With no loaded video the callback still runs, with false, so a caller gets an answer
			// either way.
			if(callback != null)
				callback(false);
			return;
		}

		bool bgmMuted = SoundManager.Instance.MuteMusic;
		bool sfxMuted = SoundManager.Instance.MuteSfx;

		if(!bgmMuted)
			SoundManager.Instance.MuteMusic = true;
		if(!sfxMuted)
			SoundManager.Instance.MuteSfx = true;

		uxAppodeal.Instance.ShowAd(AppodealAdType.RewardedVideo, (sender, res) =>
		{
			SoundManager.Instance.MuteMusic = bgmMuted;
			SoundManager.Instance.MuteSfx = sfxMuted;
			if(callback != null)
				callback(res == AppodealImpressionResult.Finished);
		});
	}

	public static void ShowSkippableVideo(Action<bool> callback)
	{
		if(!HasSkippableVideo)
		{
			if(callback != null)
				callback(false);
			return;
		}

		bool bgmMuted = SoundManager.Instance.MuteMusic;
		bool sfxMuted = SoundManager.Instance.MuteSfx;

		if(!bgmMuted)
			SoundManager.Instance.MuteMusic = true;
		if(!sfxMuted)
			SoundManager.Instance.MuteSfx = true;

		uxAppodeal.Instance.ShowAd(AppodealAdType.Interstitial | AppodealAdType.SkippableVideo, (sender, res) =>
		{
			SoundManager.Instance.MuteMusic = bgmMuted;
			SoundManager.Instance.MuteSfx = sfxMuted;
			if(callback != null)
				callback(res == AppodealImpressionResult.Finished);
		});
	}

	public static void DisableFreeVersionAds(bool giveMoneyRightNow = true)
	{
		AdMediator.Instance.GetEntriesCycle(AdTypes.Banner).Clear();
		uxAppodeal.Instance.HideBanner();
		Player.RealPlayer.IsNoAdsPurchased = true;

		if(Gameplay.Instance != null)
		{
			Gameplay.Instance.DestroyAdditionalButton(true);
			Gameplay.Instance.FixGUI();
		}

		// When giveMoneyRightNow is false, the 500000 is stored as a player bonus instead of going
		// to the current session.
		if(giveMoneyRightNow)
		{
			if(GameSession.Current != null)
				GameSession.Current.Money += 500000;
		}
		else
		{
			Player.RealPlayer.MoneyBonus += 500000;
		}
	}
}
