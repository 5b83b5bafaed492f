using System;

namespace uxLib.Assemblies
{
    /// <summary>
    /// Base of the settings block each uxLib service has in <see cref="uxAssembly"/>.
    /// </summary>
    [Serializable]
    public class uxAssemblyExtension
    {
        public bool Enabled;

        public uxAssemblyExtension()
        {
        }
    }
}
