public class TimerWarningEvent : GameEvent
{
    public int SecondsLeft;

    public TimerWarningEvent(int secondsLeft)
    {
        SecondsLeft = secondsLeft;
    }
}
