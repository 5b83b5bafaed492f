public class SplashLoadedEvent : GameEvent
{
}
