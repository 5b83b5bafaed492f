/// <summary>
/// Game event that carries one integer, held in Left, to its listeners.
/// </summary>
public class ConsulChangedEvent : GameEvent
{
    public int Left;

    public ConsulChangedEvent(int left)
    {
        Left = left;
    }
}
