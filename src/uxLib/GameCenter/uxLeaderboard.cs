/*
 * Leaderboard score that keeps a local value and the last remote value. The local value only
 * grows, and a higher remote value is adopted as local. Any change made after initialization
 * notifies the game center.
 */
using System;

namespace uxLib.GameCenter
{
    public class uxLeaderboard : uxGameCenterObject
    {
        long _local;
        /// <summary>
        /// -1 means no remote score has been received; because the local score starts at 0,
        /// Synchronized stays false until one arrives.
        /// </summary>
        long _remote = -1;

        public uxLeaderboard(string id) : base(id) { }

        public uxLeaderboard(string id, long score) : base(id) { Initialize(score); }

        public override bool Synchronized { get { return _local == _remote; } }

        public long Score { get { return _local; } set { SetScore(SyncDataSource.Local, value); } }

        public long RemoteScore { get { return _remote;} }

        public void Initialize(long score)
        {
            // Initial scores must be set before the game center starts; afterwards this throws.
            if (uxGameCenter.Instance.IsStarted)
            {
                throw new InvalidOperationException(
                    string.Format("Failed to init leaderboard with id '{0}' because GameCenter is already started", this.Id));
            }

            SetScore(SyncDataSource.Init, score);
        }

        internal void SetScore(SyncDataSource source, long value)
        {
            // Example: with local 10, a remote 15 sets both values to 15 and notifies the game
            // center, while a local 5 is ignored. An Init source never notifies.
            bool changed = false;

            if (source == SyncDataSource.Remote)
            {
                _remote = value;
                if(_remote > _local)
                {
                    _local = _remote;
                    changed = true;
                }
            }
            else
            {
                if(value > _local)
                {
                    _local = value;
                    changed = true;
                }
            }

            if (source != SyncDataSource.Init && changed)
            {
                uxGameCenter.Instance.OnLeaderboardChanged(this);
            }
        }

        public override string ToString()
        {
            return string.Format("uxLeaderboard id={0} localValue={1} remoteValue={2}", this.Id, _local, _remote);
        }
    }
}
