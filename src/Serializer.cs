/*
 * Reads a list of questions from a binary stream. The stream holds an Int32 count and then that
 * many records. Each record has Id, text, faction id and type as Int32, followed by a positive and
 * a negative answer.
 */
using System.IO;
using System.Collections.Generic;

public static class Serializer
{
    #region [Public methods]

    public static List<Question> DeserializeQuestions(BinaryReader reader)
    {
        // A count of 0 yields an empty list.
        int length = reader.ReadInt32();
        List<Question> list = new List<Question>();
        for (int i = 0; i < length; i++)
        {
            list.Add(DeserializeQuestion(reader));
        }
        return list;
    }

    #endregion

    #region [Static]

    private static Question DeserializeQuestion(BinaryReader reader)
    {
        // Object initializers run in written order, so the property order here is the stream field
        // order.
        return new Question() { Id = reader.ReadInt32(), Text = reader.ReadString(), FactionId = reader.ReadInt32(), Type = (Question.Types)reader.ReadInt32(), Positive = DeserializeAnswer(reader), Negative = DeserializeAnswer(reader) };
    }

    private static Answer DeserializeAnswer(BinaryReader reader)
    {
        // After text, mark and cost come six reputation Int32 values, the same count as the
        // factions.
        return new Answer() { Text = reader.ReadString(), Mark = reader.ReadString(), Cost = reader.ReadInt32(), Reputation = new int[] { reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32() } };
    }

    #endregion
}
