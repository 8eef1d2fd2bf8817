// Stands in for the Compact Framework designer's DesktopCompatibleAttribute, which marks a
// control that the desktop designer may host.
using System;

namespace Microsoft.CompactFramework.Design
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DesktopCompatibleAttribute : Attribute
    {
        public DesktopCompatibleAttribute(bool desktopCompatible)
        {
            DesktopCompatible = desktopCompatible;
        }

        public bool DesktopCompatible { get; private set; }
    }
}
