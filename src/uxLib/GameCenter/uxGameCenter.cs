/*
 * An abstract game-center singleton. Instance returns uxGameCenter_GP on Android and
 * uxGameCenter_NA otherwise, both under the bridge name "uxGameCenter". StartSdk runs only once
 * and starts the platform SDK only when the GameCenter settings in uxAssembly enable it.
 * Synchronize chains four platform calls: load achievements, submit the unsynchronized ones, load
 * leaderboards, submit the unsynchronized ones. Each callback either moves on or ends the chain.
 * _synchronizing and _synchronizeCallback hold the state shared along that chain.
 */
using System;
using UnityEngine;

namespace uxLib.GameCenter
{
    /// <summary>
    /// Game center singleton: the achievement and leaderboard models (added before StartSdk),
    /// their synchronization with the service, and the service's own views.
    /// The platform's implementation does the work through the ...Impl members.
    /// </summary>
    public abstract class uxGameCenter : uxUnityBridgeBehaviourSingleton<uxGameCenter>
    {
        const string bridgeName = "uxGameCenter";

        public static uxGameCenter Instance
        {
            get
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    return GetInstance<uxGameCenter_GP>(bridgeName);
                }
                return GetInstance<uxGameCenter_NA>(bridgeName);
            }
        }

        abstract protected void StartSdkImpl();
        abstract protected bool Supported { get; }
        abstract protected bool Ready { get; }
        abstract protected string PlayerNicknameImpl { get; }
        abstract protected void LoadAchievementsImpl(uxAchievement[] achievements, GameCenterEventHandler callback);
        abstract protected void SubmitAchievementsImpl(uxAchievement[] achievements, GameCenterEventHandler callback);
        abstract protected void ShowAchievementsImpl(GameCenterEventHandler callback);
        abstract protected void LoadLeaderboardsImpl(uxLeaderboard[] leaderboards, GameCenterEventHandler callback);
        abstract protected void SubmitLeaderboardsImpl(uxLeaderboard[] leaderboards, GameCenterEventHandler callback);
        abstract protected void ShowLeaderboardsImpl(GameCenterEventHandler callback);

        private readonly uxAchievementsCollection _achievements = new uxAchievementsCollection();
        private readonly uxLeaderboardsCollection _leaderboards = new uxLeaderboardsCollection();
        private bool _started;
        private bool _synchronizing;
        private GameCenterEventHandler _synchronizeCallback;

        /// <summary>
        /// An achievement's value has grown (in the game or from the service).
        /// </summary>
        public event Action<uxAchievement> AchievementChanged;

        public uxAchievementsCollection Achievements { get { return _achievements; } }

        public uxLeaderboardsCollection Leaderboards { get { return _leaderboards; } }

        public bool IsStarted { get { return _started; } }

        public bool SynchronizationInProgress { get { return _synchronizing; } }

        public void StartSdk()
        {
            // Repeated calls do nothing, so the platform SDK is started at most once.
            if (_started) { return; }

            // check if game center is enabled in console
            var settings = uxAssembly.Instance.GameCenter;
            if (settings == null || !settings.Enabled)
            {
                Debug.Log("uxGameCenter is disabled");
            }
            else
            {
                StartSdkImpl();
            }

            // Set even when the settings disable the game center, so IsStarted becomes true
            // without the SDK running, and later calls do not try again.
            _started = true;
        }

        #region Synchronization

        /// <summary>
        /// Loads the achievements from the service, submits those whose local value is ahead,
        /// then does the same with the leaderboards. The callback gets the result of the last step done.
        /// </summary>
        public void Synchronize(GameCenterEventHandler callback = null)
        {
            if (_synchronizing)
            {
                // The running synchronization keeps its own callback; only this caller hears Busy.
                if (callback != null) callback(this, new GameCenterEventArgs(GameCenterResultCodes.Busy));
                return;
            }

            _synchronizing = true;
            // Kept until EndSynchronization, which calls it once whether the chain succeeds or
            // stops at a failed step.
            _synchronizeCallback = callback;

            LoadAchievementsImpl(_achievements.ToArray(), OnAchievementsLoaded);
        }

        private void OnAchievementsLoaded(object sender, GameCenterEventArgs args)
        {
            // A failed load ends the chain with the failure's args; nothing is submitted.
            if (!args.IsSucceeded) { EndSynchronization(args); return; }

            // For example, with 3 achievements of which 1 is not Synchronized after the load,
            // SubmitAchievementsImpl receives an array of that 1.
            uxAchievement[] changed = Array.FindAll(_achievements.ToArray(), a => !a.Synchronized);
            if (changed.Length == 0)
            {
                // With nothing to submit, the load's successful args stand in for a submit result,
                // and the chain goes straight on to the leaderboards.
                OnAchievementsSubmitted(this, args);
                return;
            }

            SubmitAchievementsImpl(changed, OnAchievementsSubmitted);
        }

        private void OnAchievementsSubmitted(object sender, GameCenterEventArgs args)
        {
            // A failed achievement submit skips the leaderboards entirely.
            if (!args.IsSucceeded) { EndSynchronization(args); return; }

            LoadLeaderboardsImpl(_leaderboards.ToArray(), OnLeaderboardsLoaded);
        }

        private void OnLeaderboardsLoaded(object sender, GameCenterEventArgs args)
        {
            if (!args.IsSucceeded) { EndSynchronization(args); return; }

            uxLeaderboard[] changed = Array.FindAll(_leaderboards.ToArray(), l => !l.Synchronized);
            if (changed.Length == 0)
            {
                // With no leaderboard to submit, the caller gets the leaderboard load's args.
                EndSynchronization(args);
                return;
            }

            SubmitLeaderboardsImpl(changed, OnLeaderboardsSubmitted);
        }

        private void OnLeaderboardsSubmitted(object sender, GameCenterEventArgs args)
        {
            // The last step: success and failure both end here with the submit's own args.
            EndSynchronization(args);
        }

        private void EndSynchronization(GameCenterEventArgs args)
        {
            // The state is cleared before the callback runs, so the callback can start a new
            // Synchronize without getting Busy.
            GameCenterEventHandler callback = _synchronizeCallback;
            _synchronizeCallback = null;
            _synchronizing = false;

            if (callback != null) callback(this, args);
        }

        #endregion

        public void ShowAchievements(GameCenterEventHandler callback)
        {
            ShowAchievementsImpl(callback);
        }

        public void ShowLeaderboards(GameCenterEventHandler callback)
        {
            ShowLeaderboardsImpl(callback);
        }

        internal void OnAchievementChanged(uxAchievement achievement)
        {
            // Raised only when at least one handler is subscribed.
            if (AchievementChanged != null) AchievementChanged(achievement);
        }

        // a leaderboard's score has grown: nothing in the game follows it
        internal void OnLeaderboardChanged(uxLeaderboard leaderboard)
        {
        }
    }
}
