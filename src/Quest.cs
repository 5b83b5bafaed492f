/*
 * Describes one quest, with delegates that start it and update its progress; the standard versions
 * keep their state in QuestManager.
 */
using System;

public class Quest
{
    public int Id;
    public int Reward;
    public int TargetValue;
    
    public bool OneSession;

    public Action Preset;
    public Action Target;

    public string Key;

    public static void StdPreset(int value)
    {
        // The StartingValue setter also resets CurrentValue; a start of 40 with a quest
        // TargetValue of 10 gives a target of 50.
        QuestManager.Instance.StartingValue = value;
        QuestManager.Instance.TargetValue = QuestManager.Instance.StartingValue + QuestManager.Instance.CurrentQuest.TargetValue;
    }

    public static void StdTarget(int value)
    {
        QuestManager.Instance.CurrentValue = value;
        // Completing at or above the target, not only at exact equality, covers progress that
        // jumps past it.
        if (QuestManager.Instance.CurrentValue >= QuestManager.Instance.TargetValue)
        {
            QuestManager.Instance.CompleteQuest();
        }
    }
}
