/*
 * Works out what the user widget's drawer shows for a selection and which privileges that content
 * needs. GetMainEntitiesAsync turns the selected items into cached user and mobile application
 * entities. GetSecondaryEntitiesAsync follows each mobile application, whether selected directly
 * or through a map object, to its video unit and collects that unit's cameras. The two privilege
 * methods then describe those lists: the main list needs no privileges, while each camera in the
 * secondary list is requested with the camera privilege set. Every entity lookup goes through the
 * EntityCache supplied by the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using static Lantedor.Mobile.Windows.Controls.Extensions;
using Lantedor.Mobile.Windows.Controls.Widgets;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Workspace;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Workspace.Components.Widgets;
using Lantedor.Workspace.SecurityCenterClient;
using Xamarin.Forms;

namespace Lantedor.Mobile.General.Components.Widgets.User
{
    public sealed class UserDrawerContext : DrawerContextBase
    {


        public UserDrawerContext(IWorkspace workspace, IWorkspaceSecurityCenterClient workspaceSecurityCenterClient, IWidgetViewContext context) : base(workspace, workspaceSecurityCenterClient, context)
        {
        }
        public override async Task<IList<object>> GetMainEntitiesAsync(IList<object> entities)
        {
            // A null or empty selection yields null rather than an empty list.
            if (entities == null || !entities.Any())
                return null;

            var result = new List<object>();
            foreach (var item in entities)
            {
                // A user is fetched again from the cache by its Id, so the result holds the cached
                // instance and not the item passed in.
                if (item is UserEntity ue)
                {
                    var user = await EntityCache.GetEntityAsync<UserEntity>(ue.Id);
                    result.Add(user);
                    continue;
                }

                if (item is MobileApplicationEntity mobileApp)
                {
                    result.Add(mobileApp);
                    continue;
                }

                // A map object is treated as a pointer to a mobile application: its EntityId is
                // looked up in the cache, and the item is dropped if nothing is found. Items of
                // any other type are skipped, so the result keeps input order but may be shorter
                // than the input.
                if (item is IEntityMapObject mapObject)
                {
                    var prefetched = await EntityCache.GetEntityAsync<MobileApplicationEntity>(mapObject.EntityId);
                    if (prefetched != null)
                    {
                        result.Add(prefetched);
                    }
                }
            }

            return result;
        }

        public override async Task<IList<object>> GetSecondaryEntitiesAsync(IList<object> items)
        {
            var result = new List<object>();
            foreach (var item in items)
            {
                // Only mobile applications and map objects add cameras, and nothing is
                // deduplicated, so two items for the same application add its cameras twice.
                switch (item)
                {
                    case MobileApplicationEntity mobileApp:
                    {
                        var videoUnit = await EntityCache.GetEntityAsync<VideoUnitEntity>(mobileApp.MobileVideoUnitId);
                        if (videoUnit != null)
                        {
                            // The cameras come from the video unit through GetCamerasAsync, and a
                            // null list adds nothing.
                            var cameras = await videoUnit.GetCamerasAsync(new Lantedor.Sdk.Rest.Client.Client.Queries.QueryFilter("*"));
                            if (cameras != null)
                            {
                                foreach (var camera in cameras)
                                {
                                    result.Add(camera);
                                }
                            }
                        }

                        break;
                    }
                    case IEntityMapObject mapObject:
                    {
                        // This is the same chain as the case above with one extra step: the map
                        // object's EntityId is first resolved to a mobile application. A miss at
                        // any step adds no cameras.
                        var mobileAppEntity = await EntityCache.GetEntityAsync<MobileApplicationEntity>(mapObject.EntityId);
                        if (mobileAppEntity != null)
                        {
                            var videoUnit = await EntityCache.GetEntityAsync<VideoUnitEntity>(mobileAppEntity.MobileVideoUnitId);
                            if (videoUnit != null)
                            {
                                var cameras = await videoUnit.GetCamerasAsync(new Lantedor.Sdk.Rest.Client.Client.Queries.QueryFilter("*"));
                                if (cameras != null)
                                {
                                    foreach (var camera in cameras)
                                    {
                                        result.Add(camera);
                                    }
                                }
                            }
                        }

                        break;
                    }
                }
            }

            return result;
        }

        public override IEntitiesPrivileges GetMainEntitiesPrivileges(IList<object> items)
        {

            // The main list needs no privilege check, so the items are never inspected.
            var entitiesPrivileges = new EntitiesPrivileges
            {
                RequireNoPrivileges = true
            };

            return entitiesPrivileges;
        }

        public override IEntitiesPrivileges GetSecondaryEntitiesPrivileges(IList<object> secondaryEntities)
        {
            var entitiesPrivileges = new EntitiesPrivileges();
            foreach (var secondaryEntity in secondaryEntities)
            {
                // Only cameras add a request, each with PrivilegeHelper.CameraPrivileges, so a
                // list without cameras returns an object with no requests.
                if (secondaryEntity is CameraEntity camera)
                {
                    entitiesPrivileges.AddRequest(camera, PrivilegeHelper.CameraPrivileges);
                }
            }

            return entitiesPrivileges;
        }
    }
}
