/*
 * Filters a caller's list of entity type names down to those the connected server allows, removing
 * each name whose gating feature, privilege or setting is absent. The list is changed in place and
 * that same instance is returned, except for null or empty input, which yields a new empty list.
 * Each check compares against true, so a null client, feature manager or claims object counts as
 * not allowed and strips the gated names.
 */
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interface;
using Lantedor.Mobile.Interface.Configuration;
using Lantedor.Mobile.Interfaces.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lantedor.Mobile.Windows.Controls.Services
{
    /// <summary>
    /// Represent the allowed entity type based on the server capability.
    /// </summary>
    public class AllowedEntityTypeService : IAllowedEntityTypeService
    {
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;

        /// <summary>
        /// Parsed into CorrelationFeatureId once per instance; it is protected so derived services
        /// can check the same feature.
        /// </summary>
        protected const string CorrelationFeature = "{75EFFFF2-500C-45BB-9C39-2A86BB5BFBA7}";
        protected readonly Guid CorrelationFeatureId = new Guid(CorrelationFeature);

        /// <summary>
        /// Initializes a new instance of the <see cref="AllowedEntityTypeService"/> class.
        /// </summary>
        /// <param name="workspaceSecurityCenterClient">An <see cref="IWorkspaceSecurityCenterClient"/> to know which feature are available.</param>
        public AllowedEntityTypeService(IWorkspaceSecurityCenterClient workspaceSecurityCenterClient)
        {
            _workspaceSecurityCenterClient = workspaceSecurityCenterClient;
        }

        /// <summary>
        /// Retrieve the entity type enabled based on the entityTypes.
        /// </summary>
        /// <param name="entityTypes">The list of entity.</param>
        /// <returns>The entity allowed in the list.</returns>
        public IList<string> RetrieveFrom(IList<string> entityTypes)
        {
            // The removals below need a list that accepts Remove, so a fixed-size list such as an
            // array would throw NotSupportedException. Names that are not present are skipped
            // without error.
            if (entityTypes == null || !entityTypes.Any())
                return new List<string>();

            // Shapes stays only when the settings lookup returns true. A null client makes the
            // whole expression null, which removes Shapes.
            if (_workspaceSecurityCenterClient?.AdvancedSettings.ContainsKeyWithValue<bool>("MapSupportShapes", false) != true)
            {
                entityTypes.Remove("Shapes");
            }

            if (_workspaceSecurityCenterClient?.FeatureManager?.IsEnabled(KnownFeatures.LicensePlateManagementId) != true)
            {
                entityTypes.Remove("LprUnits");
                entityTypes.Remove("Patrollers");
            }

            if (_workspaceSecurityCenterClient?.FeatureManager?.IsEnabled(KnownFeatures.MobileVideoId) != true)
            {
                entityTypes.Remove("Cameras");
                entityTypes.Remove("TileLayouts");
                entityTypes.Remove("Sequences");
            }

            if (_workspaceSecurityCenterClient?.IdentityClaims?.GrantedPrivileges?.Contains(new Guid("ED662EA4-57E3-4DF5-BBB2-6E9FC5FBBF93")) != true)
            {
                entityTypes.Remove("Applications");
            }

            // Alarms is dropped only when both the privilege and the alarms feature are missing,
            // so either one alone keeps it.
            if (_workspaceSecurityCenterClient?.IdentityClaims?.GrantedPrivileges?.Contains(new Guid("{0cfe2198-ce16-48af-8f0b-fc029330e8e0}")) != true
                && _workspaceSecurityCenterClient?.FeatureManager?.IsEnabled(KnownFeatures.AlarmsId) != true)
            {
                entityTypes.Remove("Alarms");
            }

            if (_workspaceSecurityCenterClient?.FeatureManager?.IsEnabled(CorrelationFeatureId) != true)
            {
                entityTypes.Remove("Correlation");
            }

            if (_workspaceSecurityCenterClient?.FeatureManager?.IsEnabled(KnownFeatures.MissionControlId) != true)
            {
                entityTypes.Remove("MCIncident");
            }

            if (_workspaceSecurityCenterClient?.FeatureManager?.IsEnabled(KnownFeatures.IntrusionDetectionId) != true)
            {
                entityTypes.Remove("Devices");
                entityTypes.Remove("IntrusionAreas");
            }

            return entityTypes;
        }
    }
}
