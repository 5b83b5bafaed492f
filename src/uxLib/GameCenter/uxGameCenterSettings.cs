/*
 * Serializable assembly-extension subclass that adds no members.
 */
using System;

namespace uxLib.GameCenter
{
	[Serializable]
    public class uxGameCenterSettings : Assemblies.uxAssemblyExtension
	{
		public uxGameCenterSettings() : base()
		{
		}
	}
}
