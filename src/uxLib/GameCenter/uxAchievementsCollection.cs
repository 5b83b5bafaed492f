/*
 * Achievement collection with a helper that sets progress by id and returns false for an unknown
 * id; the Progress setter lets progress only rise.
 */
using UnityEngine;

namespace uxLib.GameCenter
{
    public class uxAchievementsCollection : uxGameCenterObjectsCollection<uxAchievement>
	{
		public uxAchievementsCollection() : base()
		{
	
		}

        public bool SetProgress(string id, float progerss)
        {
            var obj = Find(id);
            
            if (obj == null)
            {
                return false;
            }

            obj.Progress = progerss;
            return true;
        }
    }
}
