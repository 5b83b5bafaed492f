/// <summary>
/// Empty base type that Events requires for every subscribed or raised event.
/// </summary>
public class GameEvent
{
}
