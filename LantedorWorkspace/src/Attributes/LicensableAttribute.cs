using System;
using System.Reflection;
using Lantedor.Mobile.Interfaces.Data;

namespace Lantedor.Workspace.Attributes
{
    /// <summary>
    /// Marks a module (or component) that is used only when the system's licence holds the named
    /// flag, a true boolean of <see cref="LicenseDetails"/> such as "VideoEnabled".
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class LicensableAttribute : Attribute
    {
        public LicensableAttribute(string licenseFlag)
        {
            LicenseFlag = licenseFlag;
        }

        public string LicenseFlag { get; }

        /// <summary>
        /// False without licence details, and for a flag the details do not hold.
        /// </summary>
        public bool IsLicensed(LicenseDetails licenseDetails)
        {
            if (licenseDetails == null || string.IsNullOrEmpty(LicenseFlag))
                return false;

            var flag = typeof(LicenseDetails).GetProperty(LicenseFlag, BindingFlags.Public | BindingFlags.Instance);
            return flag != null && flag.PropertyType == typeof(bool) && (bool)flag.GetValue(licenseDetails);
        }
    }
}
