/*
 * Supplies the incident widget to the workspace widget framework. It claims the incident map
 * object type and reports support when the first managed item is an incident. It builds an
 * IncidentDrawerContext for the drawer and resolves IncidentWidgetViewModel for display. The
 * drawer context is handed back only after its InitializeAsync has completed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DryIoc;
using Lantedor.Mobile.Correlation.Components.Widgets.ViewModels;
using Lantedor.Mobile.Correlation.Maps;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Windows.Controls.Widgets;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Workspace;
using Lantedor.Workspace.Components.Widgets;

namespace Lantedor.Mobile.Correlation.Components.Widgets
{
    public sealed class IncidentWidgetBuilder : WidgetBuilderBase
    {
        /// <summary>
        /// Fixed identifier of this builder; each read constructs a new Guid, but always with the
        /// same value.
        /// </summary>
        public override Guid UniqueId => new Guid("{B6746F29-EB38-4714-8406-AB881867CAF0}");

        public IncidentWidgetBuilder(IContainer container) : base(container)
        {
        }

        public override async Task<IDrawerContext> CreateDrawerContextAsync(IWidgetViewContext context, IEntityCacheTask entityCache = null)
        {
            var drawerContext = new IncidentDrawerContext(Workspace, WorkspaceSecurityCenterClient, context);
            await drawerContext.InitializeAsync(Workspace, context, entityCache);

            return drawerContext;
        }

        public override IWidgetViewModel CreateViewModel(IWidgetViewContext context) => InstanciateViewModel<IncidentWidgetViewModel>(context);

        /// <summary>
        /// Only the first managed item is checked. An empty list gives null, which fails the type
        /// test, so the result is false.
        /// </summary>
        public override Task<bool> IsSupported(IWidgetViewContext context)
        {
            if (context.ManagedItems.FirstOrDefault() is IncidentMapObject)
                return Task.FromResult(true);
            return Task.FromResult(false);
        }

        public override Task<IList<Type>> GetSupportedTypes(IWidgetViewContext context)
        {
            var entityTypes = new List<Type>
            {
                typeof(IncidentMapObject)
            };
            return Task.FromResult<IList<Type>>(entityTypes);
        }
    }
}
