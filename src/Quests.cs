/*
 * Defines the game's quest catalog as static Quest instances, each holding an Id, Reward, text
 * Key, TargetValue and two delegates that work through QuestManager.Instance: Preset when the
 * quest starts and Target to update progress. Most quests pass a player or session counter to
 * Quest.StdPreset and Quest.StdTarget. The rest rebuild QuestManager.Instance.CurrentValue from
 * faction reputations on every Target call and call CompleteQuest themselves once it reaches
 * TargetValue. All gathers every quest so that each array index equals its Id.
 */
using Alpha;
using UnityEngine;

public static class Quests
{
    /// <summary>
    /// Counts factions whose reputation is above REPUTATION_MAX_LEVEL, but only through turn 10.
    /// Preset passes 0, and progress is recounted from scratch on each Target call.
    /// </summary>
    public static Quest FastGold = new Quest()
    {
        Id = 0,
        Reward = 20,
        Key = "Quest.FastGold",
        TargetValue = 3,
        Preset = () => Quest.StdPreset(0),
        Target = () =>
        {
            // Reset before counting so each call reflects the current reputations rather than a
            // running total. After turn 10 the count stays 0 and the quest cannot complete.
            QuestManager.Instance.CurrentValue = 0;
            if (GameSession.Current.Turns <= 10)
            {
                GameSession.Current.Factions.ForEach((f) =>
                {
                    if (f.Reputation > GameConst.REPUTATION_MAX_LEVEL)
                    {
                        QuestManager.Instance.CurrentValue++;
                    }
                });
            }
            // Example: at turn 8 with three factions above the max level, CurrentValue becomes 3,
            // meets TargetValue 3, and CompleteQuest runs.
            if (QuestManager.Instance.CurrentValue >= QuestManager.Instance.TargetValue)
            {
                QuestManager.Instance.CompleteQuest();
            }
        }
    };
    /// <summary>
    /// Counter-based quest: the player's WarsVictored goes to StdPreset when the quest starts and
    /// to StdTarget on each check. The other quests that use this pair follow the same pattern with
    /// other counters.
    /// </summary>
    public static Quest Winner = new Quest()
    {
        Id = 1,
        Reward = 30,
        Key = "Quest.Winner",
        TargetValue = 5,
        Preset = () => Quest.StdPreset(Player.RealPlayer.WarsVictored),
        Target = () => Quest.StdTarget(Player.RealPlayer.WarsVictored)
    };
    /// <summary>
    /// The audience quests pass the player's total audience count with one faction. This one needs
    /// 50; the other factions need 30.
    /// </summary>
    public static Quest PeopleAudience50 = new Quest()
    {
        Id = 2,
        Reward = 30,
        Key = "Quest.PeopleAudience50",
        TargetValue = 50,
        Preset = () => Quest.StdPreset(Player.RealPlayer.GetTotalAudienceCount(GameSession.Current.Factions.People)),
        Target = () => Quest.StdTarget(Player.RealPlayer.GetTotalAudienceCount(GameSession.Current.Factions.People))
    };
    public static Quest RichesAudience30 = new Quest()
    {
        Id = 3,
        Reward = 20,
        Key = "Quest.RichesAudience30",
        TargetValue = 30,
        Preset = () => Quest.StdPreset(Player.RealPlayer.GetTotalAudienceCount(GameSession.Current.Factions.Riches)),
        Target = () => Quest.StdTarget(Player.RealPlayer.GetTotalAudienceCount(GameSession.Current.Factions.Riches))
    };
    public static Quest PoliceAudience30 = new Quest()
    {
        Id = 4,
        Reward = 20,
        Key = "Quest.PoliceAudience30",
        TargetValue = 30,
        Preset = () => Quest.StdPreset(Player.RealPlayer.GetTotalAudienceCount(GameSession.Current.Factions.Police)),
        Target = () => Quest.StdTarget(Player.RealPlayer.GetTotalAudienceCount(GameSession.Current.Factions.Police))
    };
    public static Quest MilitaryAudience30 = new Quest()
    {
        Id = 5,
        Reward = 20,
        Key = "Quest.MilitaryAudience30",
        TargetValue = 30,
        Preset = () => Quest.StdPreset(Player.RealPlayer.GetTotalAudienceCount(GameSession.Current.Factions.Military)),
        Target = () => Quest.StdTarget(Player.RealPlayer.GetTotalAudienceCount(GameSession.Current.Factions.Military))
    };
    public static Quest RightDefandersAudience30 = new Quest()
    {
        Id = 6,
        Reward = 20,
        Key = "Quest.RightDefendersAudience30",
        TargetValue = 30,
        Preset = () => Quest.StdPreset(Player.RealPlayer.GetTotalAudienceCount(GameSession.Current.Factions.RightDefenders)),
        Target = () => Quest.StdTarget(Player.RealPlayer.GetTotalAudienceCount(GameSession.Current.Factions.RightDefenders))
    };
    /// <summary>
    /// Despite the Family key, the faction counted is Factions.Mafia, the same one ForTheFamily
    /// reads.
    /// </summary>
    public static Quest FamilyAudience30 = new Quest()
    {
        Id = 7,
        Reward = 20,
        Key = "Quest.FamilyAudience30",
        TargetValue = 30,
        Preset = () => Quest.StdPreset(Player.RealPlayer.GetTotalAudienceCount(GameSession.Current.Factions.Mafia)),
        Target = () => Quest.StdTarget(Player.RealPlayer.GetTotalAudienceCount(GameSession.Current.Factions.Mafia))
    };
    /// <summary>
    /// Counts factions whose reputation is exactly 4 and completes when three of them match.
    /// </summary>
    public static Quest NearMiss = new Quest()
    {
        Id = 8,
        Reward = 20,
        Key = "Quest.NearMiss",
        TargetValue = 3,
        Preset = () => Quest.StdPreset(0),
        Target = () =>
        {
            QuestManager.Instance.CurrentValue = 0;
            for (int i = 0; i < GameSession.Current.Factions.Length; i++)
            {
                if (GameSession.Current.Factions[i].Reputation == 4)
                {
                    // The pre-increment compares the new count. When it reaches TargetValue the
                    // quest completes and the loop returns, so CurrentValue stops at 3 even if
                    // more factions match.
                    if (++QuestManager.Instance.CurrentValue == QuestManager.Instance.TargetValue)
                    {
                        QuestManager.Instance.CompleteQuest();
                        return;
                    }
                }
            }
        }
    };
    /// <summary>
    /// Mirrors FastGold at the low end: it counts factions at or below REPUTATION_WARNING_LEVEL,
    /// only through turn 10, and needs three.
    /// </summary>
    public static Quest FastFail = new Quest()
    {
        Id = 9,
        Reward = 20,
        Key = "Quest.FastFail",
        TargetValue = 3,
        Preset = () => Quest.StdPreset(0),
        Target = () =>
        {
            QuestManager.Instance.CurrentValue = 0;
            // Same turn window as FastGold: from turn 11 on, CurrentValue is reset to 0 and stays
            // there.
            if (GameSession.Current.Turns <= 10)
            {
                GameSession.Current.Factions.ForEach((f) =>
                {
                    if (f.Reputation <= GameConst.REPUTATION_WARNING_LEVEL)
                    {
                        QuestManager.Instance.CurrentValue++;
                    }
                });
            }
            if (QuestManager.Instance.CurrentValue >= QuestManager.Instance.TargetValue)
            {
                QuestManager.Instance.CompleteQuest();
            }
        }
    };
    /// <summary>
    /// Tracks how far the best faction's reputation rises above REPUTATION_MAX_LEVEL. It completes
    /// when one faction sits exactly TargetValue (9) above that level.
    /// </summary>
    public static Quest NinthGold = new Quest()
    {
        Id = 10,
        Reward = 20,
        Key = "Quest.NinthGold",
        TargetValue = 9,
        Preset = () => Quest.StdPreset(0),
        Target = () =>
        {
            QuestManager.Instance.CurrentValue = 0;
            // CurrentValue starts at 0 on each call, so through the Mathf.Max in the else branch,
            // factions at or below the max level add nothing.
            GameSession.Current.Factions.ForEach((f) =>
            {
                // This is an exact equality, so a faction already past MAX_LEVEL + 9 takes the
                // else branch instead.
                if (f.Reputation == GameConst.REPUTATION_MAX_LEVEL + QuestManager.Instance.TargetValue)
                {
                    QuestManager.Instance.CompleteQuest();
                    QuestManager.Instance.CurrentValue = QuestManager.Instance.TargetValue;
                }
                else
                {
                    // Example: reputations of MAX_LEVEL + 2 and MAX_LEVEL + 6 leave CurrentValue
                    // at 6.
                    QuestManager.Instance.CurrentValue = Mathf.Max(QuestManager.Instance.CurrentValue, f.Reputation - GameConst.REPUTATION_MAX_LEVEL);
                }
            });
        }
    };
    /// <summary>
    /// Shares the Quest.GoldRush key with GoldRush and GoldenGod. The three differ in TargetValue
    /// (20, 30, 50) and Reward.
    /// </summary>
    public static Quest UpTwoGold = new Quest()
    {
        Id = 11,
        Reward = 20,
        Key = "Quest.GoldRush",
        TargetValue = 20,
        Preset = () => Quest.StdPreset(Player.RealPlayer.GoldCrossGained),
        Target = () => Quest.StdTarget(Player.RealPlayer.GoldCrossGained)
    };
    /// <summary>
    /// Counts the player's TotalMoneyIncome toward 5,000,000. Billionare reads the same counter
    /// toward 10,000,000.
    /// </summary>
    public static Quest Millionare = new Quest()
    {
        Id = 12,
        Reward = 20,
        Key = "Quest.Millionare",
        TargetValue = 5000000,
        Preset = () => Quest.StdPreset(Player.RealPlayer.TotalMoneyIncome),
        Target = () => Quest.StdTarget(Player.RealPlayer.TotalMoneyIncome)
    };
    /// <summary>
    /// Reuses the Quest.Millionare key and differs from Millionare only in TargetValue and Reward.
    /// </summary>
    public static Quest Billionare = new Quest()
    {
        Id = 13,
        Reward = 30,
        Key = "Quest.Millionare",
        TargetValue = 10000000,
        Preset = () => Quest.StdPreset(Player.RealPlayer.TotalMoneyIncome),
        Target = () => Quest.StdTarget(Player.RealPlayer.TotalMoneyIncome)
    };
    /// <summary>
    /// Preset passes 0 and Target passes the session's Turns, so progress equals the current turn
    /// number. Immortal uses the same key with target 90.
    /// </summary>
    public static Quest LongLife = new Quest()
    {
        Id = 14,
        Reward = 30,
        Key = "Quest.LongLife",
        TargetValue = 50,
        Preset = () => Quest.StdPreset(0),
        Target = () => Quest.StdTarget(GameSession.Current.Turns)
    };
    public static Quest Immortal = new Quest()
    {
        Id = 15,
        Reward = 40,
        Key = "Quest.LongLife",
        TargetValue = 90,
        Preset = () => Quest.StdPreset(0),
        Target = () => Quest.StdTarget(GameSession.Current.Turns)
    };
    public static Quest Jobster = new Quest()
    {
        Id = 16,
        Reward = 30,
        Key = "Quest.Jobster",
        TargetValue = 15,
        Preset = () => Quest.StdPreset(Player.RealPlayer.TotalBribes),
        Target = () => Quest.StdTarget(Player.RealPlayer.TotalBribes)
    };
    public static Quest Oppressor = new Quest()
    {
        Id = 17,
        Reward = 30,
        Key = "Quest.Oppressor",
        TargetValue = 10,
        Preset = () => Quest.StdPreset(Player.RealPlayer.TotalJails),
        Target = () => Quest.StdTarget(Player.RealPlayer.TotalJails)
    };
    public static Quest SayYes = new Quest()
    {
        Id = 18,
        Reward = 20,
        Key = "Quest.SayYes",
        TargetValue = 50,
        Preset = () => Quest.StdPreset(Player.RealPlayer.YesAnswers),
        Target = () => Quest.StdTarget(Player.RealPlayer.YesAnswers)
    };
    public static Quest SayNo = new Quest()
    {
        Id = 19,
        Reward = 20,
        Key = "Quest.SayNo",
        TargetValue = 50,
        Preset = () => Quest.StdPreset(Player.RealPlayer.NoAnswers),
        Target = () => Quest.StdTarget(Player.RealPlayer.NoAnswers)
    };
    /// <summary>
    /// Shows how far the People faction's reputation is above REPUTATION_MAX_LEVEL as progress. The
    /// For* quests that follow repeat this with other factions.
    /// </summary>
    public static Quest ForThePeople = new Quest()
    {
        Id = 20,
        Reward = 20,
        Key = "Quest.ForThePeople",
        TargetValue = 5,
        Preset = () => Quest.StdPreset(0),
        Target = () =>
        {
            // Clamped at 0 so a reputation at or below the max level shows no progress instead of
            // a negative value.
            QuestManager.Instance.CurrentValue = Mathf.Max(0, GameSession.Current.Factions.People.Reputation - GameConst.REPUTATION_MAX_LEVEL);
            // Example: reputation MAX_LEVEL + 3 gives CurrentValue 3 and no completion, while
            // MAX_LEVEL + 5 or more completes. Unlike NinthGold, overshooting the target still
            // counts.
            if (GameSession.Current.Factions.People.Reputation >= GameConst.REPUTATION_MAX_LEVEL + QuestManager.Instance.TargetValue)
            {
                QuestManager.Instance.CompleteQuest();
            }
        }
    };
    public static Quest ForTheRiches = new Quest()
    {
        Id = 21,
        Reward = 20,
        Key = "Quest.ForTheRiches",
        TargetValue = 5,
        Preset = () => Quest.StdPreset(0),
        Target = () =>
        {
            QuestManager.Instance.CurrentValue = Mathf.Max(0, GameSession.Current.Factions.Riches.Reputation - GameConst.REPUTATION_MAX_LEVEL);
            if (GameSession.Current.Factions.Riches.Reputation >= GameConst.REPUTATION_MAX_LEVEL + QuestManager.Instance.TargetValue)
            {
                QuestManager.Instance.CompleteQuest();
            }
        }
    };
    public static Quest ForTheRights = new Quest()
    {
        Id = 22,
        Reward = 20,
        Key = "Quest.ForTheRights",
        TargetValue = 5,
        Preset = () => Quest.StdPreset(0),
        Target = () =>
        {
            QuestManager.Instance.CurrentValue = Mathf.Max(0, GameSession.Current.Factions.RightDefenders.Reputation - GameConst.REPUTATION_MAX_LEVEL);
            if (GameSession.Current.Factions.RightDefenders.Reputation >= GameConst.REPUTATION_MAX_LEVEL + QuestManager.Instance.TargetValue)
            {
                QuestManager.Instance.CompleteQuest();
            }
        }
    };
    public static Quest ForTheArmy = new Quest()
    {
        Id = 23,
        Reward = 20,
        Key = "Quest.ForTheArmy",
        TargetValue = 5,
        Preset = () => Quest.StdPreset(0),
        Target = () =>
        {
            QuestManager.Instance.CurrentValue = Mathf.Max(0, GameSession.Current.Factions.Military.Reputation - GameConst.REPUTATION_MAX_LEVEL);
            if (GameSession.Current.Factions.Military.Reputation >= GameConst.REPUTATION_MAX_LEVEL + QuestManager.Instance.TargetValue)
            {
                QuestManager.Instance.CompleteQuest();
            }
        }
    };
    public static Quest ForThePolice = new Quest()
    {
        Id = 24,
        Reward = 20,
        Key = "Quest.ForThePolice",
        TargetValue = 5,
        Preset = () => Quest.StdPreset(0),
        Target = () =>
        {
            QuestManager.Instance.CurrentValue = Mathf.Max(0, GameSession.Current.Factions.Police.Reputation - GameConst.REPUTATION_MAX_LEVEL);
            if (GameSession.Current.Factions.Police.Reputation >= GameConst.REPUTATION_MAX_LEVEL + QuestManager.Instance.TargetValue)
            {
                QuestManager.Instance.CompleteQuest();
            }
        }
    };
    /// <summary>
    /// Reads Factions.Mafia, as FamilyAudience30 does.
    /// </summary>
    public static Quest ForTheFamily = new Quest()
    {
        Id = 25,
        Reward = 20,
        Key = "Quest.ForTheFamily",
        TargetValue = 5,
        Preset = () => Quest.StdPreset(0),
        Target = () =>
        {
            QuestManager.Instance.CurrentValue = Mathf.Max(0, GameSession.Current.Factions.Mafia.Reputation - GameConst.REPUTATION_MAX_LEVEL);
            if (GameSession.Current.Factions.Mafia.Reputation >= GameConst.REPUTATION_MAX_LEVEL + QuestManager.Instance.TargetValue)
            {
                QuestManager.Instance.CompleteQuest();
            }
        }
    };
    public static Quest GoldRush = new Quest()
    {
        Id = 26,
        Reward = 30,
        Key = "Quest.GoldRush",
        TargetValue = 30,
        Preset = () => Quest.StdPreset(Player.RealPlayer.GoldCrossGained),
        Target = () => Quest.StdTarget(Player.RealPlayer.GoldCrossGained)
    };
    public static Quest GoldenGod = new Quest()
    {
        Id = 27,
        Reward = 40,
        Key = "Quest.GoldRush",
        TargetValue = 50,
        Preset = () => Quest.StdPreset(Player.RealPlayer.GoldCrossGained),
        Target = () => Quest.StdTarget(Player.RealPlayer.GoldCrossGained)
    };
    /// <summary>
    /// Counts factions at or below REPUTATION_WARNING_LEVEL with no turn limit. It needs four, one
    /// more than FastFail.
    /// </summary>
    public static Quest RedZone = new Quest()
    {
        Id = 28,
        Reward = 20,
        Key = "Quest.RedZone",
        TargetValue = 4,
        Preset = () => Quest.StdPreset(0),
        Target = () =>
        {
            QuestManager.Instance.CurrentValue = 0;
            GameSession.Current.Factions.ForEach((f) =>
            {
                if (f.Reputation <= GameConst.REPUTATION_WARNING_LEVEL)
                {
                    QuestManager.Instance.CurrentValue++;
                }
            });
            // The check uses >=, so five or more warning-level factions also complete it.
            if (QuestManager.Instance.CurrentValue >= QuestManager.Instance.TargetValue)
            {
                QuestManager.Instance.CompleteQuest();
            }
        }
    };
    /// <summary>
    /// Needs two jails counted from the quest's starting value, and only within the first 10 turns.
    /// </summary>
    public static Quest FastJailed = new Quest()
    {
        Id = 29,
        Reward = 30,
        Key = "Quest.FastJailed",
        TargetValue = 2,
        Preset = () => Quest.StdPreset(Player.RealPlayer.TotalJails),
        Target = () =>
        {
            // After turn 10, progress is pinned to StartingValue on every call. Later jails are
            // not shown, and StdTarget is no longer reached.
            if (GameSession.Current.Turns > 10)
            {
                QuestManager.Instance.CurrentValue = QuestManager.Instance.StartingValue;
            }
            else
            {
                Quest.StdTarget(Player.RealPlayer.TotalJails);
            }
        }
    };
    /// <summary>
    /// Counts factions above REPUTATION_MAX_LEVEL like FastGold, but with no turn limit.
    /// </summary>
    public static Quest HalfLove = new Quest()
    {
        Id = 30,
        Reward = 20,
        Key = "Quest.HalfLove",
        TargetValue = 3,
        Preset = () =>
        {
            // Sets up QuestManager directly instead of calling StdPreset: progress starts at 0 and
            // the target is copied from the active quest.
            QuestManager.Instance.StartingValue = 0;
            QuestManager.Instance.TargetValue = QuestManager.Instance.CurrentQuest.TargetValue;
        },
        Target = () =>
        {
            QuestManager.Instance.CurrentValue = 0;
            GameSession.Current.Factions.ForEach((f) =>
            {
                if (f.Reputation > GameConst.REPUTATION_MAX_LEVEL)
                {
                    QuestManager.Instance.CurrentValue++;
                }
            });
            // Example: four factions above the max level give CurrentValue 4, which meets the
            // target of 3.
            if (QuestManager.Instance.CurrentValue >= QuestManager.Instance.TargetValue)
            {
                QuestManager.Instance.CompleteQuest();
            }
        }
    };
    public static Quest Untouchable = new Quest()
    {
        Id = 31,
        Reward = 30,
        Key = "Quest.Untochable",
        TargetValue = 5,
        Preset = () => Quest.StdPreset(Player.RealPlayer.AttempAvoided),
        Target = () => Quest.StdTarget(Player.RealPlayer.AttempAvoided)
    };
    /// <summary>
    /// Shares the Quest.Untochable key with Untouchable and needs 10 avoided attempts instead of 5.
    /// </summary>
    public static Quest UntouchableQueen = new Quest()
    {
        Id = 32,
        Reward = 50,
        Key = "Quest.Untochable",
        TargetValue = 10,
        Preset = () => Quest.StdPreset(Player.RealPlayer.AttempAvoided),
        Target = () => Quest.StdTarget(Player.RealPlayer.AttempAvoided)
    };
    public static Quest Secure = new Quest()
    {
        Id = 33,
        Reward = 40,
        Key = "Quest.Secure",
        TargetValue = 10,
        Preset = () => Quest.StdPreset(Player.RealPlayer.SecurityKilled),
        Target = () => Quest.StdTarget(Player.RealPlayer.SecurityKilled)
    };
    public static Quest Passion = new Quest()
    {
        Id = 34,
        Reward = 30,
        Key = "Quest.Passion",
        TargetValue = 10,
        Preset = () => Quest.StdPreset(Player.RealPlayer.PopularPassions),
        Target = () => Quest.StdTarget(Player.RealPlayer.PopularPassions)
    };
    /// <summary>
    /// The only quest in this catalog that sets OneSession. Survivor reads the same Catastrophies
    /// counter with a higher target.
    /// </summary>
    public static Quest OneTimeSurvivor = new Quest()
    {
        Id = 35,
        Reward = 30,
        Key = "Quest.OneTimeSurvivor",
        TargetValue = 3,
        OneSession = true,
        Preset = () => Quest.StdPreset(Player.RealPlayer.Catastrophies),
        Target = () => Quest.StdTarget(Player.RealPlayer.Catastrophies)
    };
    public static Quest Survivor = new Quest()
    {
        Id = 36,
        Reward = 50,
        Key = "Quest.Survivor",
        TargetValue = 5,
        Preset = () => Quest.StdPreset(Player.RealPlayer.Catastrophies),
        Target = () => Quest.StdTarget(Player.RealPlayer.Catastrophies)
    };
    public static Quest Plagues = new Quest()
    {
        Id = 37,
        Reward = 60,
        Key = "Quest.Plagues",
        TargetValue = 4,
        Preset = () => Quest.StdPreset(Player.RealPlayer.Plagues),
        Target = () => Quest.StdTarget(Player.RealPlayer.Plagues)
    };
    public static Quest Cataclysms = new Quest()
    {
        Id = 38,
        Reward = 60,
        Key = "Quest.Cataclysms",
        TargetValue = 4,
        Preset = () => Quest.StdPreset(Player.RealPlayer.Cataclysms),
        Target = () => Quest.StdTarget(Player.RealPlayer.Cataclysms)
    };
    /// <summary>
    /// C# runs static field initializers in textual order, so this array must stay after every
    /// quest field or it would hold nulls. Its order matches Id, so All[n].Id equals n for n from 0
    /// to 38.
    /// </summary>
    public static Quest[] All = new Quest[]
    {
        FastGold,
        Winner,
        PeopleAudience50,
        RichesAudience30,
        PoliceAudience30,
        MilitaryAudience30,
        RightDefandersAudience30,
        FamilyAudience30,
        NearMiss,
        FastFail,
        NinthGold,
        UpTwoGold,
        Millionare,
        Billionare,
        LongLife,
        Immortal,
        Jobster,
        Oppressor,
        SayYes,
        SayNo,
        ForThePeople,
        ForTheRiches,
        ForTheRights,
        ForTheArmy,
        ForThePolice,
        ForTheFamily,
        GoldRush,
        GoldenGod,
        RedZone,
        FastJailed,
        HalfLove,
        Untouchable,
        UntouchableQueen,
        Secure,
        Passion,
        OneTimeSurvivor,
        Survivor,
        Plagues,
        Cataclysms
    };
}
