/// <summary>
/// Two string constants holding the attempt and war icon identifiers.
/// </summary>
public static class FactionStatus
{
	public const string Attempt = "AttemptIcon";
	public const string War = "WarIcon";
}
