/*
 * Holds the single active daily quest, which is created on first access and attached to the
 * SceneController's object. A quest starts through its Preset delegate, which records the starting
 * and target values here. Target calls then update CurrentValue and call CompleteQuest once the
 * target is reached. The quest id and values persist in the player's data root. Once NextQuestTime
 * passes, Update replaces the quest.
 */
using System;
using Alpha;
using UnityEngine;

public class QuestManager : MonoBehaviour
{
	private static QuestManager _instance;

	public static QuestManager Instance
	{
		get
		{
			if (!_instance)
			{
			    _instance = SceneController.Instance.gameObject.AddComponent<QuestManager>();

			    // On first launch, 27 goes to LoadQuest with dontLoad set, so it is used as an
			    // index into Quests.All rather than as a quest Id.
			    if (Player.RealPlayer.FirstLaunch)
			    {
			        _instance.LoadQuest(27, true);
			    }
			    else
			    {
			        _instance.LoadProgress();
			    }
			}

			return _instance;
		}
	}

    public Quest CurrentQuest;

    private int _startingValue;
    public int StartingValue 
    {
        get
        {
            return _startingValue;
        }
        set
        {
            _startingValue = value;
            // Resets progress to the new start, so no earlier value leaks into a freshly preset
            // quest.
            CurrentValue = value;
        }
    }

    public int TargetValue;
    public int CurrentValue;

    public bool QuestCompleted;
    public bool NewQuestCreated;

    public TimeSpan TimeLeft;

    public void CheckQuest()
    {
        if (CurrentQuest != null)
        {
            CurrentQuest.Target();
        }
    }

    public Quest FindQuest(int id)
    {
        foreach (var quest in Quests.All)
        {
            if (quest.Id == id)
            {
                return quest;
            }
        }

        Debug.Log(string.Format("Quest {0} not found!", id));

        // An unknown saved id falls back to a random quest, which is preset and saved right away.
        CurrentQuest = Quests.All[Help.Random.Next(Quests.All.Length)];
        if (CurrentQuest.Preset != null) CurrentQuest.Preset();
        SaveProgress();

        return CurrentQuest;
    }

    public void RefreshQuest()
    {
        // OneSession quests start counting again from the current value on each refresh.
        if (CurrentQuest != null && CurrentQuest.OneSession)
        {
            CurrentQuest.Preset();
        }
    }

    public void CompleteQuest()
    {
        // Guards against paying the reward twice when Target keeps firing after the goal is met.
        if (QuestCompleted) return;
        Debug.LogFormat("Quest Completed: {0}", string.Format(LangLibrary.GetText(CurrentQuest.Key), CurrentQuest.TargetValue));

        Player.RealPlayer.StarCoins += CurrentQuest.Reward;

        QuestCompleted = true;

        AchievementProgress.IncreaseBy("Performer", 1);
    }

    public void LoadQuest(int id = -1, bool dontLoad = false)
    {
        // With dontLoad, the given id is used as an index; with a negative id, a random index is
        // drawn instead. Both cases create a new quest and push NextQuestTime forward.
        if (id < 0 || dontLoad)
        {
            if (!dontLoad) id = Help.Random.Next(Quests.All.Length);

            CurrentQuest = Quests.All[id];

            if (uxAssembly.Instance.CheatMode)
            {
                Player.RealPlayer.NextQuestTime = Player.RealPlayer.SafeUtcNow.AddHours(1);
            }
            else
            {
                Player.RealPlayer.NextQuestTime = Player.RealPlayer.SafeUtcNow.AddDays(1);
            }
            
            if (CurrentQuest.Preset != null) CurrentQuest.Preset();
            NewQuestCreated = true;

            Debug.LogFormat("Created new quest: {0}", string.Format(LangLibrary.GetText(CurrentQuest.Key), CurrentQuest.TargetValue));
        }
        else
        {
            CurrentQuest = FindQuest(id);
            Debug.LogFormat("Loaded saved quest: {0}", string.Format(LangLibrary.GetText(CurrentQuest.Key), CurrentQuest.TargetValue));
        }
    }

    public void SaveProgress()
    {
        // −1 marks that no quest is active, matching the default read back in LoadProgress.
        Player.RealPlayer.DataRoot.SetInt32("Quest.CurrentQuest", CurrentQuest == null ? -1 : CurrentQuest.Id, true);
        Player.RealPlayer.DataRoot.SetInt32("Quest.StartingValue", StartingValue, true);
        Player.RealPlayer.DataRoot.SetInt32("Quest.TargetValue", TargetValue, true);
    }

    public void LoadProgress()
    {
        // Runs the expiry check first; if the saved quest's time has passed, a new quest is
        // created and the saved values are skipped.
        Update();
        if (CurrentQuest != null) return;

        int questId = Player.RealPlayer.DataRoot.GetInt32("Quest.CurrentQuest", -1);
        if (questId >= 0)
        {
            LoadQuest(questId, false);
            StartingValue = Player.RealPlayer.DataRoot.GetInt32("Quest.StartingValue", 0);
            TargetValue = Player.RealPlayer.DataRoot.GetInt32("Quest.TargetValue", 0);

            if (QuestControl.Instance.CurrentStatus == QuestControl.Status.InFlight)
            {
                CurrentQuest.Target();
            }
        }
    }

    public void Update()
    {
        TimeLeft = Player.RealPlayer.NextQuestTime - Player.RealPlayer.SafeUtcNow;
        // LoadQuest moves NextQuestTime forward by an hour or a day, so later frames see a
        // positive TimeLeft again.
        if (TimeLeft.TotalSeconds < 0)
        {
            LoadQuest();
        }
    }
}
