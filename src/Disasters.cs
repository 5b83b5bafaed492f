/*
 * Owns the game's two disasters, War and Cataclysm. Each property builds its disaster with default
 * settings the first time it is read. Init caches them in _all as index 0 and 1 for the indexer.
 * CompleteEvent throws a finished disaster away and puts a fresh default one in its slot. Save and
 * load pass through War and then Cataclysm.
 */
using System.IO;
using System;


public class Disasters : ISerializable
{
    #region [Privates]

    private Disaster[] _all;
    
    private Disaster _war;
    private Disaster _cataclysm;  
  
    #endregion

    #region [Constructor]

    public Disasters() : base()
    {
        Init();
    }

    public Disasters(BinaryReader reader) : base()
    {
        Init();
        Deserialize(reader);
    }

    /// <summary>
    /// Reading the properties here triggers their lazy creation, so _all holds live objects from
    /// construction on.
    /// </summary>
    public void Init()
    {
        _all = new Disaster[] { War, Cataclysm };
    }

    #endregion

    #region [Properties]

    public int Length
    {
        get { return _all.Length; }
    }

    public Disaster this[int i]
    {
        get { return _all[i]; }
    }

    public Disaster War
    {
        get
        {
            // Defaults: available from turn 25, 2% roll chance rising by 1%, and spendings of
            // -200000.
            if (_war == null)
                _war = new Disaster() 
                { 
                    Id = 1000, 
                    Type = Disaster.Types.War, 
                    Name = LangLibrary.GetText("Actions.War"),
                    KeyName = "War", 
                    AvailableFromTurn = 25, 
                    ChanceToRoll = 0.02f, 
                    ChanceIncreasing = 0.01f , 
                    Spendings = -200000
                };
            return _war;
        }
        // Assigning replaces only the backing field. The _all entry, and thus the indexer, keeps
        // the previous object until CompleteEvent or Init runs.
        set
        {
            _war = value;
        }
    }

    public Disaster Cataclysm
    {
        get
        {
            if (_cataclysm == null)
                _cataclysm = new Disaster()
                {
                    Id = 1001,
                    Type = Disaster.Types.Cataclysm,
                    Name = LangLibrary.GetText("Actions.Cataclysm"),
                    KeyName = "Cataclysm",
                    AvailableFromTurn = 15,
                    ChanceToRoll = 0.03f,
                    ChanceIncreasing = 0.008f,
                    TurnsLeft = 5
                };
            return _cataclysm;
        }
        set
        {
            _cataclysm = value;
        }
    }

    #endregion

    #region [Public members]

    /// <summary>
    /// Example: CompleteEvent(War) nulls _war, and the War getter rebuilds it with IsActive false
    /// and a 0.02 chance. The new object is stored at _all[0] so the indexer sees it too.
    /// </summary>
    public void CompleteEvent(Disaster.Types type)
    {
        switch (type)
        {
            case Disaster.Types.War:
                _war = null;
                _all[0] = War;
                break;
            case Disaster.Types.Cataclysm:
                _cataclysm = null;
                _all[1] = Cataclysm;
                break;
        }
    } 
    
    #endregion

    #region [ISerializable]

    public void Serialize(BinaryWriter writer)
    {
        War.Serialize(writer);
        Cataclysm.Serialize(writer);
    }

    /// <summary>
    /// Loads into the existing objects in place, so the references in _all stay valid.
    /// </summary>
    public void Deserialize(BinaryReader reader)
    {
        War.Deserialize(reader);
        Cataclysm.Deserialize(reader);
    }

    #endregion
}
