using System;

namespace Lantedor.Workspace.Attributes
{
    /// <summary>
    /// Marks a setting that the system can enforce, under the given name (the property's name
    /// when empty).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class EnforcedSettingAttribute : Attribute
    {
        public EnforcedSettingAttribute(string enforcedSetting = null)
        {
            EnforcedSetting = enforcedSetting;
        }

        public string EnforcedSetting { get; }

        /// <summary>
        /// Whether an empty string is an accepted enforced value.
        /// </summary>
        public bool AllowEmpty { get; set; }
    }
}
