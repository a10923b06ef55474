/*
 * Decides when the macro widget applies and creates its drawer context and view model. It is
 * supported only for exactly one managed item that is a MacroEntity or a map object of the
 * "Macros" type. Unlike the alarm builders it has no feature check, no alarm service and no
 * cache-field override.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DryIoc;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Workspace;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Workspace.Components.Widgets;
using Lantedor.Mobile.General.Components.Widgets.ViewModels;
using Lantedor.Mobile.General.Widgets;
using Lantedor.Mobile.Windows.Controls.Widgets;
using Lantedor.Mobile.Windows.Controls.Widgets.ViewModels;

namespace Lantedor.Mobile.General.Components.Widgets
{
    public sealed class MacroWidgetBuilder : WidgetBuilderBase
    {
        public override Guid UniqueId => new Guid("{FEEF0199-A1A5-4684-A483-AE221CE84678}");

        public MacroWidgetBuilder(IContainer container)
            : base(container, 0)
        {

        }

        /// <summary>
        /// Initialization is awaited before returning, so callers get a ready context.
        /// </summary>
        public override async Task<IDrawerContext> CreateDrawerContextAsync(IWidgetViewContext context, IEntityCacheTask entityCache = null)
        {
            var drawerContext = new MacroDrawerContext(Workspace, WorkspaceSecurityCenterClient, context);
            await drawerContext.InitializeAsync(Workspace, context, entityCache);

            return drawerContext;
        }

        public override IWidgetViewModel CreateViewModel(IWidgetViewContext context) => InstanciateViewModel<MacroWidgetViewModel>(context);

        public override async Task<bool> IsSupported(IWidgetViewContext context)
        {
            var entities = context.ManagedItems;
            // Zero or several managed items fall through to false.
            if (entities.Count == 1)
            {
                var entity = entities.First();
                switch (entity)
                {
                    case MacroEntity _:
                        return true;

                    case IEntityMapObject mapObject:
                        // The map object's type check decides the result directly; no other lookup
                        // follows.
                        return await IsMapObjectOfTypeAsync(context, mapObject, "Macros");
                }
            }
            return false;
        }

        public override Task<IList<Type>> GetSupportedTypes(IWidgetViewContext context)
        {
            // Only MacroEntity is listed, whatever the context holds.
            var supportedTypes = new List<Type>()
            {
                typeof(MacroEntity)
            };

            return Task.FromResult((IList<Type>)supportedTypes);
        }
    }
}
