/*
 * Holds the six factions. Each property builds its faction on first read with Id equal to its
 * FactionsIds value. Init stores them in enum order, so _all[i].Id equals i, and gives each a
 * localized name from its KeyName. The indexer and ForEach use that order, while Ordered maps
 * display positions through ORDER. Save and load walk _all in the same order.
 */
using System.IO;
using System;


public class Factions : ISerializable
{
    #region [Custom factions order]

    /// <summary>
    /// Display order maps position to faction Id. Example: Ordered(0) reads ORDER[0] = Riches (3)
    /// and returns _all[3]. This relies on _all being indexed by Id.
    /// </summary>
    public static readonly int[] ORDER = new int[] { (int)Faction.FactionsIds.Riches, (int)Faction.FactionsIds.Police, (int)Faction.FactionsIds.People, (int)Faction.FactionsIds.Military, (int)Faction.FactionsIds.RightDefenders, (int)Faction.FactionsIds.Mafia }; 

    #endregion

    #region [Privates]

    private Faction[] _all;
    
    private Faction _police;
    private Faction _military;
    private Faction _people;
    private Faction _riches;
    private Faction _rightDefenders;
    private Faction _mafia;

    #endregion

    #region [Constructor]

    public Factions() : base()
    {
        Init();
    }

    public Factions(BinaryReader reader) : base()
    {
        Init();
        Deserialize(reader);
    }

    private void Init()
    {
        // Array order must match the FactionsIds values, because Ordered and the Id-based lookups
        // index by them.
        _all = new Faction[] { Police, Military, People, Riches, RightDefenders, Mafia };
        foreach(Faction faction in _all)
            faction.Name = LangLibrary.GetText("Fractions." + faction.KeyName);
    } 

    #endregion

    #region [Properties]

    public int Length
    {
        get { return _all.Length; }
    }

    public Faction this[int i]
    {
        get { return _all[i]; }
    }

    /// <summary>
    /// Valid positions are 0 to 5, the length of ORDER.
    /// </summary>
    public Faction Ordered (int i)
    {
        return _all[ORDER[i]];
    }

    public void ForEach(Action<Faction> action)
    { 
        for (int i = 0; i < _all.Length; i++)
            action(_all[i]);
    }

    #region [Fractions]

    public Faction Police
    {
        get
        {
            if (_police == null)
                _police = new Faction() { Id = (int)Faction.FactionsIds.Police, KeyName = "Police" };
            
            return _police;
        }
    }

    public Faction Military
    {
        get
        {
            if (_military == null)
                _military = new Faction() { Id = (int)Faction.FactionsIds.Military, KeyName = "Military" };

            return _military;
        }
    }

    public Faction People
    {
        get
        {
            if (_people == null)
                _people = new Faction() { Id = (int)Faction.FactionsIds.People, KeyName = "People" };

            return _people;
        }
    }

    public Faction Riches
    {
        get
        {
            if (_riches == null)
                _riches = new Faction() { Id = (int)Faction.FactionsIds.Riches, KeyName = "Riches" };

            return _riches;
        }
    }

    public Faction RightDefenders
    {
        get
        {
            if (_rightDefenders == null)
                _rightDefenders = new Faction() { Id = (int)Faction.FactionsIds.RightDefenders, KeyName = "RightDefenders" };

            return _rightDefenders;
        }
    }

    public Faction Mafia
    {
        get
        {
            if (_mafia == null)
                _mafia = new Faction() { Id = (int)Faction.FactionsIds.Mafia, KeyName = "Mafia" };

            return _mafia;
        }
    }

    #endregion

    #endregion

    #region [ISerializable]

    /// <summary>
    /// Each faction writes a variable-length record, because of its disorder flag, so the reader
    /// has to walk factions in exactly this order.
    /// </summary>
    public void Serialize(BinaryWriter writer)
    {
        for (int i = 0; i < _all.Length; i++)
            _all[i].Serialize(writer);
    }

    /// <summary>
    /// Loads into the factions Init already created, keeping their names and Ids.
    /// </summary>
    public void Deserialize(BinaryReader reader)
    {
        for (int i = 0; i < _all.Length; i++)
            _all[i].Deserialize(reader);
    }

    #endregion
}
