/// <summary>
/// Game event that carries one integer fee value to its listeners through Events.
/// </summary>
public class FeeChangedEvent : GameEvent
{
    public int Fee;

    public FeeChangedEvent(int fee)
    {
        Fee = fee;
    }
}
