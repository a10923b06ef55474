using System;

namespace Lantedor.Workspace.Attributes
{
    /// <summary>
    /// Marks a type used only when the server's advanced settings turn the named flag on.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class AdvancedSettingFeatureFlagAttribute : Attribute
    {
        public AdvancedSettingFeatureFlagAttribute(string flag)
        {
            Flag = flag;
        }

        public string Flag { get; }
    }
}
