/*
 * Drawer context for intrusion areas. Main entities are the selected areas, read again through the
 * entity cache. Secondary entities are the cameras that the camera extractor finds for each area.
 * Matching privilege requests are built for each list: intrusion-area privileges for the areas and
 * camera privileges for the cameras. Secondary widgets are built automatically and shown in
 * compact form.
 */
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Mobile.Windows.Controls.Widgets;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Workspace;
using Lantedor.Workspace.Components.Maps;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Lantedor.Mobile.IntrusionDetection.Components.Widgets
{
    public sealed class IntrusionAreaDrawerContext : DrawerContextBase
    {
        /// <summary>
        /// Injected through the constructor and used only to find each area's cameras in
        /// GetSecondaryEntitiesAsync.
        /// </summary>
        private readonly ICameraExtractorService _cameraExtractorService;

        public override bool AutoBuildSecondaryWidgets => true;
        public override bool HasCompactSecondaryWidgets => true;

        public IntrusionAreaDrawerContext(IWorkspace workspace, IWorkspaceSecurityCenterClient workspaceSecurityCenterClient, ICameraExtractorService cameraExtractorService, IWidgetViewContext context) : base(workspace, workspaceSecurityCenterClient, context)
        {
            _cameraExtractorService = cameraExtractorService;
        }

        /// <summary>
        /// A null or empty input gives null, not an empty list. Map objects are looked up by
        /// EntityId. Area entities are fetched again by their own Id, so the result holds the
        /// cached instances. Items of any other type, and lookups that return null, are skipped, so
        /// the result can be shorter than the input.
        /// </summary>
        public override async Task<IList<object>> GetMainEntitiesAsync(IList<object> items)
        {
            if (items == null || !items.Any()) return null;

            var result = new List<object>();

            foreach (var item in items)
            {
                IEntity area = null;

                switch (item)
                {
                    case IEntityMapObject mapObject:
                        area = await EntityCache.GetEntityAsync<IIntrusionAreaEntity>(mapObject.EntityId, true);
                        break;

                    case IIntrusionAreaEntity intrusionArea:
                        area = await EntityCache.GetEntityAsync<IIntrusionAreaEntity>(intrusionArea.Id, true);
                        break;
                }
                
                if (area != null)
                {
                    result.Add(area);
                }
            }

            return result;
        }

        /// <summary>
        /// Only items whose runtime type is the concrete IntrusionAreaEntity get a request.
        /// Everything else is ignored, so a list with no such items yields an empty privileges
        /// object.
        /// </summary>
        public override IEntitiesPrivileges GetMainEntitiesPrivileges(IList<object> items)
        {
            var privileges = new EntitiesPrivileges();

            foreach (var item in items)
            {
                if (item is IntrusionAreaEntity area)
                {
                    privileges.AddRequest(area, Lantedor.Workspace.SecurityCenterClient.PrivilegeHelper.IntrusionAreaPrivileges);
                }
            }

            return privileges;
        }

        /// <summary>
        /// Secondary items that are not concrete CameraEntity instances get no privilege request.
        /// </summary>
        public override IEntitiesPrivileges GetSecondaryEntitiesPrivileges(IList<object> secondaryEntities)
        {
            var privileges = new EntitiesPrivileges();

            foreach (var device in secondaryEntities)
            {
                if (device is CameraEntity cameraEntity)
                {
                    privileges.AddRequest(cameraEntity, Lantedor.Workspace.SecurityCenterClient.PrivilegeHelper.CameraPrivileges);
                }
            }

            return privileges;
        }

        /// <summary>
        /// Unlike the main list, an IntrusionAreaEntity item is used as-is without a cache lookup.
        /// Only map objects are resolved through the cache. A null or empty input gives null.
        /// </summary>
        public override async Task<IList<object>> GetSecondaryEntitiesAsync(IList<object> items)
        {
            if (items == null || !items.Any()) return null;
            
            var result = new List<object>();

            foreach (var item in items)
            {
                IIntrusionAreaEntity area = null;

                switch (item)
                {
                    case IEntityMapObject mapObject:
                        area = await EntityCache.GetEntityAsync<IntrusionAreaEntity>(mapObject.EntityId, true);
                        break;

                    case IntrusionAreaEntity entity:
                        area = entity;
                        break;
                }
                
                if (area != null)
                {
                    // Cameras are extracted one area at a time, each area wrapped in its own list.
                    // The results are appended in input order.
                    result.AddRange(await _cameraExtractorService.ExtractCamerasAsync(new List<IIntrusionAreaEntity>() {area}));
                }
            }
            return result;
        }
    }
}
