/*
 * Describes an unrest event whose Id, name, key, sound, aftermath and starting turn count all
 * follow from its Type through CreateDisorder. Only Type, TurnsLeft and DisorderHappend are saved.
 * Loading reruns CreateDisorder and then overwrites those two values, so everything else is
 * regenerated rather than stored.
 */
using System.IO;
using System;


public class Disorder : Target, ISerializable
{
    #region [Enum]

    public enum Types : byte
    {
        Revolution,
        Plot,
        Attempt
    }

    #endregion

    #region [Public vars]

    public Types Type;
    public Question Question;
    /// <summary>
    /// Set only for Plot, which leads to Revolution; other types leave it null.
    /// </summary>
    public Types? Aftermath;

    public int TurnsLeft;
    public bool DisorderHappend;
    public bool ManualTrigger;

    #endregion

    #region [Constructor]

    public Disorder(Types type)
    {
        Type = type;
        CreateDisorder();
    }

    public Disorder(BinaryReader reader)
    {
        Deserialize(reader);
    }

    #endregion

    #region [Private members]

    /// <summary>
    /// Ids do not follow enum order: Plot is 2000, Attempt 2001 and Revolution 2002. Attempt alone
    /// gets 5 turns and ManualTrigger; the other two use GameConst.DISORDER_TURNS.
    /// </summary>
    private void CreateDisorder()
    {
        switch (Type)
        {
            case Types.Plot:
                Id = 2000;
                Name = LangLibrary.GetText("Action.Plot");
                KeyName = "Delation";
                Aftermath = Types.Revolution;
                SfxPath = "Audio/SFX/event_conspiracy";
                TurnsLeft = GameConst.DISORDER_TURNS;
                break;
            case Types.Revolution:
                Id = 2002;
                Name = LangLibrary.GetText("Action.Revolution");
                KeyName = "Revolution";
                SfxPath = "Audio/SFX/event_revolt";
                TurnsLeft = GameConst.DISORDER_TURNS;
                break;
            case Types.Attempt:
                Id = 2001;
                Name = LangLibrary.GetText("Action.Attempt");
                KeyName = "Attempt";
                SfxPath = "Audio/SFX/event_attempt";
                TurnsLeft = 5;
                ManualTrigger = true;
                break;
        }

        DisorderHappend = false;
    }

    #endregion

    #region [ISerializable]

    public void Serialize(BinaryWriter writer)
    {
        // Type fits in one byte because the enum is declared on byte.
        writer.Write((byte)Type);
        writer.Write(TurnsLeft);
        writer.Write(DisorderHappend);
    }

    public void Deserialize(BinaryReader reader)
    {
        Type = (Types)reader.ReadByte();
        // Must run before the two reads below, since it resets TurnsLeft and DisorderHappend to
        // their defaults.
        CreateDisorder();

        TurnsLeft = reader.ReadInt32();
        DisorderHappend = reader.ReadBoolean();
    }

    #endregion

    #region [public members]

    /// <summary>
    /// Copies Type, TurnsLeft and DisorderHappend only. Question is not carried over, and the rest
    /// is rebuilt from Type by the constructor.
    /// </summary>
    public Disorder Clone()
    {
        return new Disorder(this.Type) { TurnsLeft = this.TurnsLeft, DisorderHappend = this.DisorderHappend };
    } 
    
    #endregion
}
