/*
 * Game center used where no native service exists. It reports itself as unsupported and never
 * ready, gives an empty nickname and creates no native object. Every load, submit and show call is
 * answered with NotSupported when a callback is given.
 */
using UnityEngine;

namespace uxLib.GameCenter
{
    class uxGameCenter_NA : uxGameCenter
    {
        public uxGameCenter_NA() { }

        protected override void CreateNativeInstance()
        {
        }

        protected override void DestroyNativeInstance()
        {
        }

        protected override void StartSdkImpl()
        {
        }

        protected override bool Supported { get { return false; } }

        protected override bool Ready { get { return false; } }

        protected override string PlayerNicknameImpl { get { return string.Empty; } }

        protected override void LoadAchievementsImpl(uxAchievement[] achievements, GameCenterEventHandler callback)
        {
            // The callback runs synchronously, before this method returns; a null callback is
            // simply skipped.
            if (callback != null) callback(this, new GameCenterEventArgs(GameCenterResultCodes.NotSupported, null));
        }

        protected override void SubmitAchievementsImpl(uxAchievement[] achievements, GameCenterEventHandler callback)
        {
            if (callback != null) callback(this, new GameCenterEventArgs(GameCenterResultCodes.NotSupported, null));
        }

        protected override void ShowAchievementsImpl(GameCenterEventHandler callback)
        {
            if (callback != null) callback(this, new GameCenterEventArgs(GameCenterResultCodes.NotSupported, null));
        }

        protected override void LoadLeaderboardsImpl(uxLeaderboard[] leaderboards, GameCenterEventHandler callback)
        {
            if (callback != null) callback(this, new GameCenterEventArgs(GameCenterResultCodes.NotSupported, null));
        }

        protected override void SubmitLeaderboardsImpl(uxLeaderboard[] leaderboards, GameCenterEventHandler callback)
        {
            if (callback != null) callback(this, new GameCenterEventArgs(GameCenterResultCodes.NotSupported, null));
        }

        protected override void ShowLeaderboardsImpl(GameCenterEventHandler callback)
        {
            if (callback != null) callback(this, new GameCenterEventArgs(GameCenterResultCodes.NotSupported, null));
        }
    }
}
