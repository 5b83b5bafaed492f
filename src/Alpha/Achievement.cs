/*
 * Ties a named achievement to a per-player counter kept in Player.RealPlayer.DataRoot under
 * "Achievement.<name>" and reports progress as the counter divided by the target count. The
 * constructor looks up the base id from the name and seeds progress from the stored counter.
 * AchievementProgress finds registered achievements through uxGameCenter and changes their
 * counters, and each write passes through the Value setter so the stored value and the progress
 * stay in step.
 */
using System;
using uxLib.GameCenter;
using Alpha;

namespace Alpha
{	
    public class Achievement : uxAchievement
    {
    	string _caption;
    	string _description;
    	int _count;
    	string _name;
    	bool _oneSession;
    	int[] _answerIds;
    	
    	public Achievement(string name, int count, bool oneSession, params int[] answers) 
            : base(uxAssembly.Instance.GetAchievementId(name))
        {
    		_caption = String.Format("Ach.{0}.Title", name);
    		// Caption and description hold format strings built from the name, not display text.
    		// For example, the name "Win" gives "Ach.Win.Title".
    		_description = String.Format("Ach.{0}.Description", name);
    		_count = count;
    		_name = name;
    		_oneSession = oneSession;
    		_answerIds = answers;
            // Progress is seeded from the stored counter, so a saved value of 3 with a count of 5
            // starts at 0.6.
            Initialize((float)Value / (float)_count);
        }
    	
    	public string Caption
    	{
    		get { return _caption; }
    		set { _caption = value; }
    	}
    	
    	public string Desctiption
    	{
    		get { return _description; }
    		set 
    		{ _description = value; }
    	}
    	
    	public int Count
    	{
    		get { return _count; }
            set { _count = value; }
    	}
    	
    	public int Value
    	{
    		// The key is built from the current _name, so changing Name moves Value to a different
    		// stored counter while the base id stays unchanged.
    		get { return Player.RealPlayer.DataRoot.GetInt32("Achievement." + _name, 0); }
    		set 
    		{
    			Player.RealPlayer.DataRoot.SetInt32("Achievement." + _name, value, true);
    			// The store and Progress are both updated from the same value, so they can't drift
    			// apart.
    			Progress = (float)value / (float)_count;
    		}
    	}
    	
    	public string Name
    	{
    		get { return _name; }
    		set { _name = value; }
    	}
    	
    	public bool OneSession
    	{
    		get { return _oneSession; }
    		set { _oneSession = value; }
    	}
    	
    	public int[] AnswerIds
    	{
    		get { return _answerIds; }
    	}
    	
    	public bool IsGained
    	{
    		get { return Value >= Count; }
    	}
    }
}

public static class AchievementProgress
{
	public static void IncreaseBy(string achievementName, int value = 1)
	{
		// Lookups that find nothing, or find an achievement of another type, are ignored silently.
		var id = uxAssembly.Instance.GetAchievementId(achievementName);
        var achievement = uxGameCenter.Instance.Achievements.Find(id) as Alpha.Achievement;
        if (achievement != null)
            achievement.Value += value;
	}

	public static void ResetSessionAchievements()
	{
		var achievements = uxGameCenter.Instance.Achievements;
		for (int i = 0; i < achievements.Count; i++)
		{
            var achievement = achievements[i] as Alpha.Achievement;
            if (achievement != null && achievement.OneSession)
                achievement.Value = 0;
		}
	}
}
