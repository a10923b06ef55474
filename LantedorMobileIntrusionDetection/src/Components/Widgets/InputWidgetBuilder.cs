/*
 * Decides whether the input-device widget applies to the current selection, and names the device
 * fields the entity cache must load for it. When it applies, it builds and initializes an
 * InputDrawerContext and the InputWidgetViewModel. IsSupported accepts exactly one selected item:
 * either an input device entity, or a device map object whose type is "AlarmPanelInput".
 */
using DryIoc;
using Lantedor.Mobile.Client;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.IntrusionDetection.Components.Widgets.ViewModel;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Mobile.Windows.Controls.Widgets;
using Lantedor.Sdk.Rest.Client;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Client.Enumerations;
using Lantedor.Workspace;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Workspace.Components.Widgets;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Lantedor.Mobile.IntrusionDetection.Components.Widgets
{
    public sealed class InputWidgetBuilder : WidgetBuilderBase
    {
        /// <summary>
        /// A new Guid is built on each get, but it always has the same value, so the builder's
        /// identity stays fixed.
        /// </summary>
        public override Guid UniqueId => new Guid("{E3D0CE85-C71B-4AAD-8B43-0496C166DB35}");

        public InputWidgetBuilder(DryIoc.IContainer container) : base(container, 0)
        {
        }

        /// <summary>
        /// A new dictionary is built on each access. Its only key is the Devices entity-type name,
        /// which maps to the four device fields read by this widget, including the DeviceType that
        /// IsSupported checks.
        /// </summary>
        public override Dictionary<string, FieldList> EntityCacheFields
        {
            get
            {
                var fieldLists = new Dictionary<string, FieldList>();

                fieldLists.Add(nameof(EntityTypes.Devices),
                    new FieldList(new[] { nameof(IDeviceEntity.DeviceType), nameof(IInputDeviceEntity.InputState), nameof(IIntrusionInputDeviceEntity.AlarmState), nameof(IIntrusionInputDeviceEntity.InputType) }));

                return fieldLists;
            }
        }

        /// <summary>
        /// The camera extractor is resolved from the container on each call. The context is
        /// returned only after InitializeAsync completes, and entityCache may be null.
        /// </summary>
        public override async Task<IDrawerContext> CreateDrawerContextAsync(IWidgetViewContext context, IEntityCacheTask entityCache = null)
        {
            var drawerContext = new InputDrawerContext(Workspace, WorkspaceSecurityCenterClient, Container.Resolve<ICameraExtractorService>(), context);

            await drawerContext.InitializeAsync(Workspace, context, entityCache);

            return drawerContext;
        }

        public override IWidgetViewModel CreateViewModel(IWidgetViewContext context)
        {
            return InstanciateViewModel<InputWidgetViewModel>(context);
        }

        /// <summary>
        /// Zero, two or more managed items always give false. Only a single item is examined.
        /// </summary>
        public override async Task<bool> IsSupported(IWidgetViewContext context)
        {
            var entities = context.ManagedItems;

            if (entities.Count == 1)
            {
                var entity = entities.First(); // get only one entity currently

                switch (entity)
                {
                    case InputDeviceEntity _:
                        return true;
                    // The && short-circuits, so the cast to IDeviceEntity happens only after the
                    // map object is confirmed to be a Devices object. Map objects of other device
                    // types return false.
                    case IEntityMapObject mapObject:
                        return await IsMapObjectOfTypeAsync(context, mapObject, nameof(EntityTypes.Devices)) && ((IDeviceEntity)mapObject.Entity).DeviceType == "AlarmPanelInput";
                }
            }

            return false;
        }

        /// <summary>
        /// Only InputDeviceEntity is listed, even though IsSupported also accepts map objects. The
        /// list is wrapped in a completed task.
        /// </summary>
        public override Task<IList<Type>> GetSupportedTypes(IWidgetViewContext context)
        {
            var supportedTypes = new List<Type>
            {
                typeof(InputDeviceEntity)
            };

            return Task.FromResult<IList<Type>>(supportedTypes);
        }
    }
}
