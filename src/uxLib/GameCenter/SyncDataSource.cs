namespace uxLib.GameCenter
{
    /// <summary>
    /// Where a new achievement or leaderboard value comes from.
    /// </summary>
    public enum SyncDataSource
    {
        /// <summary>The value the model starts with, before the game center starts (no change is reported).</summary>
        Init,
        /// <summary>A value reached in this game.</summary>
        Local,
        /// <summary>A value received from the game center service.</summary>
        Remote
    }
}
