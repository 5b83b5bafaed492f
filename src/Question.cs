// A faction's request: its text and the two answers the dictator can give (built by Serializer from the questions file).
public class Question
{
	public enum Types
	{
		Audience,
		Plot
	}

	public int Id;
	public string Text;
	public int FactionId;
	/// <summary>
	/// A Question whose Type is never set is an Audience, the zero value.
	/// </summary>
	public Types Type;
	public Answer Positive;
	public Answer Negative;
}
