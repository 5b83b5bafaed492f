/*
 * Leaderboard collection with a by-id score setter that returns false for unknown ids; the int
 * score widens to long.
 */
namespace uxLib.GameCenter
{
	public class uxLeaderboardsCollection : uxGameCenterObjectsCollection<uxLeaderboard>
	{
		public uxLeaderboardsCollection() { }

		public bool SetScore(string id, int score)
		{
			uxLeaderboard lb = Find(id);
			if (lb == null)
			{
				return false;
			}

			lb.Score = score;
			return true;
		}
	}
}
