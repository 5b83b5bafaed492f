/*
 * Stores one faction's state: reputation, which the setter clamps; jail status and counters;
 * warnings; popular passion; and an optional active disorder. Its audience and plot question lists
 * are filtered from DataBase on demand, leaving out ids in GameSession.Current.RemovedQuestions
 * and pruning the matched ids from that session list. Saving writes five ints, a flag and the
 * disorder if there is one.
 */
using System.Collections.Generic;
using System.IO;
using System;
using System.Linq;

public class Faction : Target, ISerializable
{
    #region [Identifier]
    
    public enum FactionsIds
    {
        Police,
        Military,
        People,
        Riches,
        RightDefenders,
        Mafia
    }
    public enum Ids { Security = 2001, Hand = 2003 } // Splash targets: Security is the attempt Disorder (its Id), Hand the red-zone hand
    
    #endregion

    #region [Privates]

    private int _reputation;

    private List<Question> _questions;
    private List<Question> _plotQuestions;

    #endregion

    #region [Public vars]

    public Disorder ActiveDisorder;
    public int Jailed;
    public int JailedCounter;

    private int _warnings;

    public int PopularPassion;

    #endregion

    #region [Constructor]

    public Faction() : base()
    {
        // Reputation is assigned while Jailed is still 0, so the jail check in the setter lets the
        // starting value through.
        Reputation = GameConst.STARTING_REPUTATION;
        Jailed = -1;
        JailedCounter = 0;
        _warnings = 0;
        PopularPassion = 0;
    }

    public Faction(BinaryReader reader) : base()
    {
        Deserialize(reader);
    }

    #endregion

    #region [Properties]

    public int Reputation
    {
        get
        {
            return _reputation;
        }
        set
        {
            // Checks run in order. Below 0 gives 0, and above REPUTATION_MAX_TWICE gives that cap.
            // During an active war, Military above REPUTATION_MAX_LEVEL is held at that level.
            // Otherwise, while Jailed > 0 the old value stays. Example: Jailed 4, value 50 within
            // bounds leaves the old value; value -5 still becomes 0.
            _reputation = value < 0 ? 0 : value > GameConst.REPUTATION_MAX_TWICE ? GameConst.REPUTATION_MAX_TWICE : GameSession.Current.Disasters.War.IsActive && Id == (int)FactionsIds.Military && value > GameConst.REPUTATION_MAX_LEVEL ? GameConst.REPUTATION_MAX_LEVEL : Jailed > 0 ? _reputation : value;
        }
    }

    public List<Question> Questions
    {
        get
        {
            // The list is rebuilt whenever it is empty too, so ResetQuestions forces a reload. A
            // faction with no audience questions queries again on every read.
            if (_questions == null || _questions.Count == 0)
            {
                _questions = DataBase.Instance.Questions.Where(q => q.FactionId == Id && q.Type == Question.Types.Audience).ToList();

                // Remove removed questions
                int[] ids = GameSession.Current.RemovedQuestions.Join
                (
                    _questions,
                    i => i,
                    q => q.Id,
                    (i, q) => i
                ).ToArray();

                // Example: RemovedQuestions [5, 9] and faction questions 5 and 7 give ids [5]. The
                // list keeps only 7, and the session list shrinks to [9], so each removed id is
                // consumed by the first faction that owns it.
                _questions = _questions.Where(q => !ids.Contains(q.Id)).ToList();

                // Remove problematic ids
                GameSession.Current.RemovedQuestions = GameSession.Current.RemovedQuestions.Where(i => !ids.Contains(i)).ToList(); 
            }

            return _questions;
        }
    }

    public List<Question> PlotQuestions
    {
        get
        {
            if (_plotQuestions == null || _plotQuestions.Count == 0)
            {
                // Same rebuild and pruning as Questions, but for Plot questions; ResetQuestions
                // does not clear this list.
                _plotQuestions = DataBase.Instance.Questions.Where(q => q.FactionId == Id && q.Type == Question.Types.Plot).ToList();

                // Remove removed questions
                int[] ids = GameSession.Current.RemovedQuestions.Join
                (
                    _plotQuestions,
                    i => i,
                    q => q.Id,
                    (i, q) => i
                ).ToArray();

                _plotQuestions = _plotQuestions.Where(q => !ids.Contains(q.Id)).ToList();

                // Remove problematic ids
                GameSession.Current.RemovedQuestions = GameSession.Current.RemovedQuestions.Where(i => !ids.Contains(i)).ToList();
            }

            return _plotQuestions;
        }
    }

    public int Warnings
    {
        get
        {
            return _warnings;
        }
        // The Traitor achievement counts only when the setter lands exactly on 3. Deserialize
        // writes _warnings directly, so loading a save never counts it again.
        set
        {
            _warnings = value;
            if (_warnings == 3)
            {
                AchievementProgress.IncreaseBy("Traitor", 1);
            }
        }
    }

    #endregion

    #region [Public members]
 
    /// <summary>
    /// Reputation is set before Jailed becomes 4. A faction already jailed therefore keeps its old
    /// reputation, unless that is out of bounds. From here on the jail check in the setter freezes
    /// it.
    /// </summary>
    public void SetJailed()
    {
        Reputation = GameConst.JAILED_REPUTATION;
        Jailed = 4;
        ActiveDisorder = null;
        JailedCounter++;   
     
        Alpha.Player.RealPlayer.TotalJails++;
        AchievementProgress.IncreaseBy("Punisher", 1);
        // Drops the session's reference if this faction held the last audience.
        if (GameSession.Current.LastAudienceFaction == this)
            GameSession.Current.LastAudienceFaction = null;
    }

    public void ResetQuestions()
    {
        _questions?.Clear();
    }

    #endregion

    #region [ISerializable]

    public void Serialize(BinaryWriter writer)
    {
        writer.Write(Reputation);
        writer.Write(Jailed);
        writer.Write(JailedCounter);
        writer.Write(_warnings);
        writer.Write(PopularPassion);
        // A boolean flag precedes the optional disorder so Deserialize knows whether to read one.
        if (ActiveDisorder != null)
        {
            writer.Write(true);
            ActiveDisorder.Serialize(writer);
        }
        else
            writer.Write(false);
    }

    public void Deserialize(BinaryReader reader)
    {
        // Runs before Jailed is read, so the jail check sees the Jailed value from before the
        // load, which is -1 on a freshly constructed Faction.
        Reputation = reader.ReadInt32();
        Jailed = reader.ReadInt32();
        JailedCounter = reader.ReadInt32();
        _warnings = reader.ReadInt32();
        PopularPassion = reader.ReadInt32();
        // A false flag leaves ActiveDisorder as it was, rather than clearing it.
        if (reader.ReadBoolean())
            ActiveDisorder = new Disorder(reader);
    }

    #endregion
}
