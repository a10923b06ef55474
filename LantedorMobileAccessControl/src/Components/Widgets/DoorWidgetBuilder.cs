/*
 * Plugs the door widget into the widget framework. It accepts a context only when that context
 * manages exactly one door, given either directly or as a map object of the "Doors" type. It
 * declares the door fields the entity cache must track, and it creates the view model and a door
 * drawer context. The drawer context is initialized before it is returned, so callers receive it
 * ready to use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.AccessControl.Components.Widgets.ViewModels;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Mobile.Windows.Controls.Widgets;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Workspace.Components.Widgets;
using DryIoc;

namespace Lantedor.Mobile.AccessControl.Components.Widgets
{
    public sealed class DoorWidgetBuilder : WidgetBuilderBase
    {
        /// <summary>
        /// A fixed identifier: every call builds a new Guid, but the value never changes.
        /// </summary>
        public override Guid UniqueId => new Guid("{a8de2df0-df19-4288-8a20-73d83376c4ca}");

        public DoorWidgetBuilder(IContainer container) : base(container)
        {
        }

        /// <summary>
        /// Asks the entity cache to keep the maintenance mode, locked and opened states of "Doors"
        /// entities, which the door widget reflects.
        /// </summary>
        public override Dictionary<string, FieldList> EntityCacheFields => new Dictionary<string, FieldList>
        {
            {"Doors", new FieldList(nameof(DoorEntity.MaintenanceModeActive), nameof(DoorEntity.IsLocked), nameof(DoorEntity.DoorOpened)) }
        };

        public override async Task<IDrawerContext> CreateDrawerContextAsync(IWidgetViewContext context, IEntityCacheTask entityCache = null)
        {
            var drawerContext = new DoorDrawerContext(Workspace, WorkspaceSecurityCenterClient, Container.Resolve<ICameraExtractorService>(), context);
            // Initialization is awaited here so the drawer is ready before any entity lookups.
            await drawerContext.InitializeAsync(Workspace, context, entityCache);
            return drawerContext;
        }

        public override IWidgetViewModel CreateViewModel(IWidgetViewContext context)
        {
            return InstanciateViewModel<DoorWidgetViewModel>(context);
        }

        /// <summary>
        /// Returns true only for a single managed item that is either a DoorEntity or a map object
        /// whose type resolves to "Doors". Zero or several items, or any other single item, return
        /// false.
        /// </summary>
        public override async Task<bool> IsSupported(IWidgetViewContext context)
        {
            var entities = context.ManagedItems;
            if (entities.Count == 1)
            {
                var entity = entities.First();
                switch (entity)
                {
                    case DoorEntity _:
                        return true;
                    case IEntityMapObject mapObject:
                        return await IsMapObjectOfTypeAsync(context, mapObject, "Doors");
                }
            }

            return false;
        }

        /// <summary>
        /// Advertises DoorEntity as the only supported type, returned as an already completed task.
        /// </summary>
        public override Task<IList<Type>> GetSupportedTypes(IWidgetViewContext context)
        {
            var result = new List<Type>
            {
                typeof(DoorEntity)
            };
            return Task.FromResult<IList<Type>>(result);
        }
    }
}
