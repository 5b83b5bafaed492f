/*
 * Tracks one achievement's progress as an integer from 0 to MaxValue, keeping a local value and
 * the last value reported from the remote side. Every write goes through SetProgress, which clamps
 * the input and only ever raises the local value; a remote value above the local one is adopted
 * locally. Changes other than initialization notify the Game Center singleton, and initialization
 * is refused once it has started.
 */
using UnityEngine;

namespace uxLib.GameCenter
{
    public class uxAchievement : uxGameCenterObject
    {
        public const int MaxValue = 1000;

        public uxAchievement(string id)
            : base(id)
        {
        }

        public uxAchievement(string id, float progress)
            : base(id)
        {
            Initialize(progress);
        }

        public uxAchievement(string id, int value)
            : base(id)
        {
            Initialize(value);
        }

        private int _local = 0;
        /// <summary>
        /// -1 means no remote value yet; clamped values are never negative, so Synchronized stays
        /// false until a remote update arrives.
        /// </summary>
        private int _remote = -1;

        public override bool Synchronized
        {
            get { return _local == _remote; }
        }

        public int LocalValue
        {
            get { return _local; }
            set { SetProgress(SyncDataSource.Local, value); }
        }

        public int RemoteValue
        {
            get { return _remote; }
        }

        public bool Completed
        {
            get { return _local >= MaxValue; }
        }

        public float Progress
        {
            get { return _local / (float)MaxValue; }
            set { SetProgress(SyncDataSource.Local, value); }
        }

        public void Initialize(float progress)
        {
            if (uxGameCenter.Instance.IsStarted)
            {
                throw new System.InvalidOperationException
                    (string.Format("Failed to init achievement with id '{0}' because GameCenter is already started", Id));
            }

            SetProgress(SyncDataSource.Init, progress);
        }

        public void Initialize(int value)
        {
            if (uxGameCenter.Instance.IsStarted)
            {
                throw new System.InvalidOperationException
                    (string.Format("Failed to init achievement with id '{0}' because GameCenter is already started", Id));
            }

            SetProgress(SyncDataSource.Init, value);
        }

        internal void SetProgress(SyncDataSource source, float progress)
        {
            // Progress is scaled to the integer range and rounded: 0.4567 becomes 456.7, then 457.
            SetProgress(source, Mathf.RoundToInt(progress * MaxValue));
        }

        internal void SetProgress(SyncDataSource source, int value)
        {
            if (value > MaxValue)
            {
                value = MaxValue;
            }
            else if (value < 0)
            {
                value = 0;
            }

            bool changed = false;

            if (source == SyncDataSource.Remote)
            {
                _remote = value;

                // The remote value is always stored, even when lower, so Synchronized can report a
                // mismatch without the local value dropping.
                if (_remote > _local)
                {
                    _local = _remote;
                    changed = true;
                }
            }
            else
            {
                // Local and Init writes never lower the value: setting 300 after 500 leaves 500.
                if (value > _local)
                {
                    _local = value;
                    changed = true;
                }
            }

            // Init writes stay silent, so values set before startup raise no change event.
            if (source != SyncDataSource.Init && changed)
            {
                uxGameCenter.Instance.OnAchievementChanged(this);
            }
        }

        public override string ToString()
        {
            return string.Format("uxAchievement id={0} localValue={1} remoteValue={2} progress={3}", Id, _local, _remote, Progress);
        }
    }
}
