/*
 * Resolves the cameras behind a video widget's items and requests camera privileges for them.
 * GetMainEntitiesAsync re-reads cameras from the entity cache and passes video widget data through
 * unchanged, while GetMainEntitiesPrivileges requests camera privileges for both kinds of item.
 */
namespace Lantedor.Mobile.Video.Components.Widgets
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using DryIoc;
    using Lantedor.Mobile.Interfaces.Data;
    using Lantedor.Mobile.Interfaces.Services;
    using Lantedor.Mobile.Windows.Controls.Widgets;
    using Lantedor.Sdk.Rest.Client.Client.Model;
    using Lantedor.Workspace;
    using Lantedor.Workspace.Components.Widgets;
    using Lantedor.Workspace.SecurityCenterClient;

    public sealed class VideoDrawerContext : DrawerContextBase
    {
        #region Construction

        public VideoDrawerContext(IWorkspace workspace, IWorkspaceSecurityCenterClient workspaceSecurityCenterClient, IWidgetViewContext context) : base(workspace, workspaceSecurityCenterClient, context)
        {
        }

        #endregion Construction

        #region DrawerContextBase

        public override async Task<IList<object>> GetMainEntitiesAsync(IList<object> items)
        {
            // A null or empty list gives null, not an empty list.
            if (items == null || !items.Any()) return null;
            List<object> result = new List<object>();
            foreach (object item in items)
            {
                CameraEntity camera = null;
                // The map-object case is tested first, so an item that is also a CameraEntity is
                // fetched by its EntityId. Items of other types are dropped.
                switch (item)
                {
                    case Lantedor.Workspace.Components.Maps.IEntityMapObject mapObject:
                        camera = await EntityCache.GetEntityAsync<CameraEntity>(mapObject.EntityId, true);
                        break;

                    case CameraEntity entity:
                        camera = await EntityCache.GetEntityAsync<CameraEntity>(entity.Id, true);
                        break;

                    case VideoWidgetData widgetData:
                        result.Add(item);
                        break;
                }
                // A camera the cache returns as null is skipped rather than added.
                if (camera != null) result.Add(camera);
                camera = null;
            }
            return result;
        }

        public override IEntitiesPrivileges GetMainEntitiesPrivileges(IList<object> items)
        {
            EntitiesPrivileges result = new EntitiesPrivileges();
            // Items are enumerated without a null check, so a null list throws.
            foreach (object item in items)
            {
                switch (item)
                {
                    // Widget data requests privileges for the camera it wraps, not for itself;
                    // other item types get no request.
                    case VideoWidgetData data:
                        result.AddRequest(data.Camera, PrivilegeHelper.CameraPrivileges);
                        break;

                    case CameraEntity camera:
                        result.AddRequest(camera, PrivilegeHelper.CameraPrivileges);
                        break;
                }
            }

            return result;
        }

        #endregion DrawerContextBase
    }
}
