namespace Alpha
{
	/// <summary>
	/// Space a rectangle is given in: screen pixels or world units.
	/// </summary>
	public enum ViewType
	{
		Screen,
		World
	}
}
