public class TurnsChangedEvent : GameEvent
{
    public int Turns;

    public TurnsChangedEvent(int turns)
    {
        Turns = turns;
    }
}
