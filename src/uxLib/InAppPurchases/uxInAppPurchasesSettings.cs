/*
 * Serializable assembly extension holding in-app purchase settings; it adds no members of its own.
 */
using System;

namespace uxLib.InAppPurchases
{
    [Serializable]
    public class uxInAppPurchasesSettings : Assemblies.uxAssemblyExtension
    {
        public uxInAppPurchasesSettings()
        {
        }
    }
}
