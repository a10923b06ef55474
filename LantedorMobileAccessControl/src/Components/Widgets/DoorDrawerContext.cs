/*
 * Builds the door drawer for a door widget. The main entities are doors, resolved from the entity
 * cache, whether the input item is a door or a map object that points at one. The secondary
 * entities are the cameras tied to those doors, found through the camera extractor service. Each
 * entity list comes with a matching privilege request set: door privileges for main entities and
 * camera privileges for secondary ones.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Mobile.Windows.Controls.Widgets;
using Lantedor.Sdk.Rest.Client.Client.Event;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Workspace;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Workspace.SecurityCenterClient;
using Xamarin.Forms;

namespace Lantedor.Mobile.AccessControl.Components.Widgets
{
    /// <summary>
    /// Drawer context for doors, created by the door widget builder with a camera extractor
    /// resolved from its container.
    /// </summary>
    public sealed class DoorDrawerContext : DrawerContextBase
    {
        /// <summary>
        /// Maps each resolved door to the cameras shown as its secondary entities.
        /// </summary>
        private readonly ICameraExtractorService _cameraExtractorService;

        public override bool AutoBuildSecondaryWidgets => true;

        public override bool HasCompactSecondaryWidgets => true;

        public DoorDrawerContext(IWorkspace workspace,
                                 IWorkspaceSecurityCenterClient workspaceSecurityCenterClient,
                                 ICameraExtractorService cameraExtractorService,
                                 IWidgetViewContext context) : base(workspace, workspaceSecurityCenterClient, context)
        {
            _cameraExtractorService = cameraExtractorService;
        }

        /// <summary>
        /// Returns null for null or empty input. Otherwise the result holds one freshly cached
        /// DoorEntity per resolvable item, so it may be empty. For example, [mapObject, DoorEntity,
        /// "x"] yields at most two doors, and the string is skipped.
        /// </summary>
        public override async Task<IList<object>> GetMainEntitiesAsync(IList<object> items)
        {
            if (items == null || !items.Any())
                return null;

            var result = new List<object>();
            foreach (var item in items)
            {
                DoorEntity door = null;
                switch (item)
                {
                    case IEntityMapObject mapObject:
                        // Map objects carry only an entity id, so the door is loaded from the
                        // cache by that id.
                        door = await EntityCache.GetEntityAsync<DoorEntity>(mapObject.EntityId, true);
                        break;
                    case DoorEntity ent:
                        // A door passed in directly is also re-read from the cache by id, rather
                        // than used as given.
                        door = await EntityCache.GetEntityAsync<DoorEntity>(ent.Id, true);
                        break;
                }
                if (door != null)
                    result.Add(door);
                door = null;
            }

            return result;
        }

        /// <summary>
        /// The list is enumerated directly, so items must not be null; only DoorEntity items get a
        /// door privilege request.
        /// </summary>
        public override IEntitiesPrivileges GetMainEntitiesPrivileges(IList<object> items)
        {
            var ep = new EntitiesPrivileges();
            foreach (object o in items)
            {
                if (o is DoorEntity d)
                    ep.AddRequest(d, PrivilegeHelper.DoorPrivileges);
            }

            return ep;
        }

        /// <summary>
        /// Only CameraEntity items get a privilege request; any other kind of secondary entity is
        /// ignored.
        /// </summary>
        public override IEntitiesPrivileges GetSecondaryEntitiesPrivileges(IList<object> secondaryEntities)
        {
            var ep = new EntitiesPrivileges();
            foreach (object o in secondaryEntities)
            {
                if (o is CameraEntity c)
                    ep.AddRequest(c, PrivilegeHelper.CameraPrivileges);
            }

            return ep;
        }

        /// <summary>
        /// Same null and empty handling as the main entities. Cameras from every door are appended
        /// in input order, and nothing here removes duplicates.
        /// </summary>
        public override async Task<IList<object>> GetSecondaryEntitiesAsync(IList<object> items)
        {
            if (items == null || !items.Any())
                return null;

            var result = new List<object>();
            foreach (var item in items)
            {
                DoorEntity door = null;
                switch (item)
                {
                    case IEntityMapObject mapObject:
                        door = await EntityCache.GetEntityAsync<DoorEntity>(mapObject.EntityId, true);
                        break;
                    case DoorEntity _:
                        // Unlike the main list, a DoorEntity input is used as given and is not
                        // reloaded from the cache.
                        door = item as DoorEntity;
                        break;
                }

                if (door != null)
                    result.AddRange(await _cameraExtractorService.ExtractCamerasAsync(new List<DoorEntity> { door }, default(CancellationToken)));

                door = null;
            }

            return result;
        }
    }
}
