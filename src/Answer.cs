// What an answer does: the money it costs, the mark it leaves and the change of each faction's reputation (indexed by Faction.FactionsIds).
public struct Answer
{
	public string Text;
	public string Mark;
	public int Cost;
	public int[] Reputation;
}
