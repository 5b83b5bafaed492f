/// <summary>
/// Game event that carries an integer amount of money to its listeners.
/// </summary>
public class MoneyChangedEvent : GameEvent
{
    public int Money;

    public MoneyChangedEvent(int money)
    {
        Money = money;
    }
}
