/// <summary>
/// Carries the new coin total to listeners of coin-change events.
/// </summary>
public class CoinsChangedEvent : GameEvent 
{
	public int Coins;
	
	public CoinsChangedEvent(int coins)
	{ 
		Coins = coins;
	}
}
