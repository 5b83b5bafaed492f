using System;

namespace Alpha
{
	/// <summary>
	/// Axes an action applies to.
	/// </summary>
	[Flags]
	public enum Axes
	{
		X = 1,
		Y = 2,
		Z = 4,
		All = X | Y | Z
	}
}
