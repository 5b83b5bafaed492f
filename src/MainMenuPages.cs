/// <summary>
/// Four named values, one per main menu page, in declaration order from zero.
/// </summary>
public enum MainMenuPages
{
	General,
	Achievements,
	Statistic,
	Options
}
