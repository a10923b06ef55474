/*
 * Supplies the widget for alarm-panel output devices: it decides whether a selection can show this
 * widget, creates its view model and drawer context, and declares which device fields the entity
 * cache must hold. IsSupported accepts exactly one managed item, which must be an output device
 * entity or a map object for a Devices entity of type "AlarmPanelOutput". CreateDrawerContextAsync
 * builds an OutputDrawerContext from the workspace, client and view context, then initializes it
 * with the optional entity cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DryIoc;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.IntrusionDetection.Components.Widgets.ViewModel;
using Lantedor.Mobile.Windows.Controls.Helpers;
using Lantedor.Mobile.Windows.Controls.Widgets;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Workspace.Attributes;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Workspace.Components.Widgets;
using EntityResources = Lantedor.Workspace.Resources.EntityResources;

namespace Lantedor.Mobile.IntrusionDetection.Components.Widgets
{
    public sealed class OutputWidgetBuilder : WidgetBuilderBase
    {
        public override Guid UniqueId => new Guid("{4BBC015B-83EC-472A-8EE3-8BC7F1EDF70B}");

        public OutputWidgetBuilder(IContainer container)
            : base(container)
        {
        }

        /// <inheritdoc/>
        public override Dictionary<string, FieldList> EntityCacheFields => new Dictionary<string, FieldList>()
        {
            {"Devices", new FieldList(nameof(IDeviceEntity.IsDisabled), nameof(IDeviceEntity.Unit), nameof(IOutputDeviceEntity.OutputState), nameof(IDeviceEntity.DeviceType))},
        };

        /// <summary>
        /// The context is awaited through InitializeAsync before it is returned, so callers get a
        /// ready context; entityCache may be null.
        /// </summary>
        public override async Task<IDrawerContext> CreateDrawerContextAsync(IWidgetViewContext context, IEntityCacheTask entityCache = null)
        {
            var drawerContext = new OutputDrawerContext(Workspace, WorkspaceSecurityCenterClient, context);
            await drawerContext.InitializeAsync(Workspace, context, entityCache);
            return drawerContext;
        }

        public override IWidgetViewModel CreateViewModel(IWidgetViewContext context) => InstanciateViewModel<OutputWidgetViewModel>(context);

        public override async Task<bool> IsSupported(IWidgetViewContext context)
        {
            var entities = context.ManagedItems;

            // Zero or several managed items fall through to false, so the widget never applies to
            // a multi-selection.
            if (entities.Count == 1)
            {
                switch (entities.First())
                {
                    case IOutputDeviceEntity _:
                        return true;
                    case IEntityMapObject mapObject:
                    {
                        // The && short-circuits, so the cast to IDeviceEntity runs only after the
                        // map object is confirmed to be of the Devices type; the DeviceType must
                        // match the string exactly.
                        return await IsMapObjectOfTypeAsync(context, mapObject, "Devices") && ((IDeviceEntity)mapObject.Entity).DeviceType == "AlarmPanelOutput";
                    }
                }
            }

            // Any single item that is neither an output device nor a matching map object also ends
            // here.
            return false;
        }

        /// <inheritdoc/>
        public override Task<IList<Type>> GetSupportedTypes(IWidgetViewContext context) =>
            Task.FromResult<IList<Type>>(new List<Type>
            {
                typeof(OutputDeviceEntity)
            });
    }
}
