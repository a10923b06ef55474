/*
 * Resolves the items a drawer was opened with into intrusion input device entities and their
 * cameras, and builds privilege requests for both groups. Map objects are looked up by entity id
 * through EntityCache, while entity items are either re-fetched or used as passed, depending on
 * the method. The main list places each input right before the cameras the extractor service
 * returns for it. The secondary list holds only cameras read from each device itself. The
 * privilege methods pick out inputs and cameras by type, so items of any other type add no
 * request.
 */
namespace Lantedor.Mobile.IntrusionDetection.Components.Widgets
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Lantedor.Mobile.Interfaces.Data;
    using Lantedor.Mobile.Interfaces.Services;
    using Lantedor.Mobile.Windows.Controls.Services;
    using Lantedor.Mobile.Windows.Controls.Widgets;
    using Lantedor.Sdk.Rest.Client.Client.Interfaces;
    using Lantedor.Sdk.Rest.Client.Client.Model;
    using Lantedor.Workspace;
    using Lantedor.Workspace.Components.Maps;
    using Lantedor.Workspace.SecurityCenterClient;

    public sealed class InputDrawerContext : DrawerContextBase
    {
        private readonly ICameraExtractorService _cameraExtractorService;

        public override bool AutoBuildSecondaryWidgets { get; } = true;

        public override bool HasCompactSecondaryWidgets { get; } = true;

        public override bool StayOpenOnBack { get; } = true;

        public InputDrawerContext(IWorkspace workspace,
            IWorkspaceSecurityCenterClient workspaceSecurityCenterClient,
            ICameraExtractorService cameraExtractorService,
            IWidgetViewContext context
        ) : base(workspace, workspaceSecurityCenterClient, context)
        {
            _cameraExtractorService = cameraExtractorService;
        }

        public override async Task<IList<object>> GetMainEntitiesAsync(IList<object> items)
        {
            // Null or empty input yields null rather than an empty list, so callers must handle
            // both a null and an empty result.
            if (items == null || !items.Any())
                return null;

            var result = new List<object>();
            foreach (var item in items)
            {
                // Map objects and input entities are both resolved from the cache by id to an
                // InputDeviceEntity. Any other item, or an id the cache cannot resolve, gives null
                // and is skipped.
                var input = item switch
                {
                    IEntityMapObject mapObject => await EntityCache
                        .GetEntityAsync<InputDeviceEntity>(mapObject.EntityId, true),

                    IInputDeviceEntity inputDeviceEntity => await EntityCache
                        .GetEntityAsync<InputDeviceEntity>(inputDeviceEntity.Id, true),

                    _ => null,
                };

                if (input != null)
                {
                    result.Add(input);
                    // Each input is followed directly by its own cameras. For example, items
                    // [mapA, mapB] give [inputA, camerasA..., inputB, camerasB...].
                    result.AddRange(await _cameraExtractorService.ExtractCamerasAsync(new List<IInputDeviceEntity> { input }));
                }
            }

            return result;
        }

        public override IEntitiesPrivileges GetMainEntitiesPrivileges(IList<object> items)
        {
            var entitiesPrivileges = new EntitiesPrivileges();

            foreach (var item in items)
            {
                // Only input entities get a request here, so cameras that GetMainEntitiesAsync
                // placed in the same list add nothing.
                if (item is IInputDeviceEntity input)
                {
                    entitiesPrivileges.AddRequest(input, PrivilegeHelper.IntrusionInputDevicePrivileges);
                }
            }

            return entitiesPrivileges;
        }

        public override IEntitiesPrivileges GetSecondaryEntitiesPrivileges(IList<object> secondaryEntities)
        {
            var entitiesPrivileges = new EntitiesPrivileges();

            foreach (var camera in secondaryEntities)
            {
                if (camera is CameraEntity cameraEntity)
                {
                    entitiesPrivileges.AddRequest(cameraEntity, PrivilegeHelper.CameraPrivileges);
                }
            }

            return entitiesPrivileges;
        }

        public override async Task<IList<object>> GetSecondaryEntitiesAsync(IList<object> items)
        {
            if (items == null || !items.Any())
                return null;

            var result = new List<object>();
            foreach (var item in items)
            {
                // Unlike the main path, an entity item is used as passed with no cache lookup, and
                // a map object is fetched as IIntrusionInputDeviceEntity.
                var inputDevice = item switch
                {
                    IEntityMapObject mapObject => await EntityCache
                        .GetEntityAsync<IIntrusionInputDeviceEntity>(mapObject.EntityId, true),

                    IIntrusionInputDeviceEntity entity => entity,

                    _ => null,
                };

                if (inputDevice != null)
                {
                    result.AddRange(await inputDevice.GetCamerasAsync());
                }
            }

            return result;
        }
    }
}
