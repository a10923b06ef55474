using System;
using System.Reflection;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Workspace.Attributes;

namespace Lantedor.Workspace
{
    public static class TypeExtensions
    {
        /// <summary>
        /// True when the licence holds the flag of the type's [Licensable] attribute (when it has
        /// one) and every feature of its [FeatureAvailability] attributes is enabled.
        /// </summary>
        public static bool IsSupported(this Type typeToCheck, IWorkspaceSecurityCenterClient client)
        {
            var licensable = typeToCheck.GetCustomAttribute<LicensableAttribute>();
            if (licensable != null && !licensable.IsLicensed(client?.LicenseDetails))
                return false;

            foreach (var featureAvailability in typeToCheck.GetCustomAttributes<FeatureAvailabilityAttribute>())
            {
                if (client?.FeatureManager?.IsEnabled(featureAvailability.FeatureId) != true)
                    return false;
            }

            return true;
        }
    }
}
