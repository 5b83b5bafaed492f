/*
 * Holds one random disaster's tuning values and its saved runtime state. Only TurnsLeft, IsActive,
 * SafeZone and Parameter are written to the stream. The chances, turn thresholds and spendings
 * come from whoever builds the object, such as the Disasters defaults.
 */
using System.IO;
using System;

public class Disaster : Target, ISerializable
{
    #region [Enum]

    public enum Types
    {
        War,
        Cataclysm
    }

    #endregion

    #region [Public vars]

    public Types Type;
    public int AvailableFromTurn;
    public float ChanceToRoll;
    public float ChanceIncreasing;
    public int Spendings;
    public int FirstTurn;
    public int TurnsLeft;
    public short Parameter;

    public float SafeZone = GameConst.EVENTS_SAFE_ZONE;

    private bool _isActive; 

    #endregion

    #region [Constructor]

    public Disaster() : base()
    {
    }

    public Disaster(BinaryReader reader) : base()
    {
        Deserialize(reader);
    }

    #endregion

    #region [Properties]
    /// <summary>
    /// Turning the event on stamps FirstTurn with the current session turn, and turning it off
    /// resets it to 0. GameSession.Current has to exist whenever this is set.
    /// </summary>
    public bool IsActive
    {
        get
        {
            return _isActive;
        }
        set
        {
            _isActive = value;
            if (_isActive)
                FirstTurn = GameSession.Current.Turns;
            else
                FirstTurn = 0;
        }
    } 
    
    #endregion

    #region [ISerializable]

    /// <summary>
    /// Write order must match Deserialize field for field.
    /// </summary>
    public void Serialize(BinaryWriter writer)
    {
        writer.Write(TurnsLeft);
        writer.Write(IsActive);
        writer.Write(SafeZone);
        writer.Write(Parameter);
    }
    
    public void Deserialize(BinaryReader reader)
    {
        TurnsLeft = reader.ReadInt32();
        // Goes through the IsActive setter, so FirstTurn is not restored from the stream but set
        // to the turn count at load time.
        IsActive = reader.ReadBoolean();
        SafeZone = reader.ReadSingle();
        Parameter = reader.ReadInt16();
    }
    
    #endregion
}
