/*
 * Builds the incident overview widget. It reports support only when the view context manages
 * exactly one item that is an IncidentItem or an IMcIncidentMapObject. It creates the widget's
 * view model through the base class helper. It builds a drawer context from the workspace, the
 * client, the view context and a video data extractor service resolved from the container, and
 * finishes its asynchronous initialization before handing it back.
 */
using DryIoc;
using Lantedor.Mobile.AccessControl.Components.Widgets;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Mobile.MissionControl.Models;
using Lantedor.Mobile.MissionControl.Pages.ViewModels;
using Lantedor.Mobile.MissionControl.Services;
using Lantedor.Mobile.MissionControl.Widgets.ViewModels;
using Lantedor.Mobile.Windows.Controls.Widgets;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Workspace;
using Lantedor.Workspace.Components.Widgets;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Lantedor.Mobile.MissionControl.Widgets
{
    public sealed class IncidentOverviewWidgetBuilder : WidgetBuilderBase
    {
        /// <summary>
        /// Each read creates a new Guid instance, but its value is always the same.
        /// </summary>
        public override Guid UniqueId => new Guid("{0D110D51-3CDF-4EFE-8BF1-EA3A46BB8CAF}");

        public IncidentOverviewWidgetBuilder(IContainer container) : base(container, 0)
        {
        }

        public override async Task<IDrawerContext> CreateDrawerContextAsync(IWidgetViewContext context, IEntityCacheTask entityCache = null)
        {
            var drawerContext = new IncidentOverviewDrawerContext(Workspace, WorkspaceSecurityCenterClient, context, Container.Resolve<IVideoWidgetDataExtractorService>());
            // Awaiting here means callers only receive a drawer context that has been initialized;
            // entityCache is passed through even when it is null.
            await drawerContext.InitializeAsync(Workspace, context, entityCache);

            return drawerContext;
        }

        public override IWidgetViewModel CreateViewModel(IWidgetViewContext context) => InstanciateViewModel<IncidentOverviewWidgetViewModel>(context);

        public override Task<bool> IsSupported(IWidgetViewContext context)
        {
            var managedItems = context.ManagedItems;

            // The count test runs first, so First() is never reached on an empty collection; two
            // incident items also give false.
            return Task.FromResult(managedItems.Count == 1
                                  && managedItems.First() is (IncidentItem _ or IMcIncidentMapObject _));
        }

        public override Task<IList<Type>> GetSupportedTypes(IWidgetViewContext context)
        {
            return Task.FromResult<IList<Type>>(new List<Type>
            {
                typeof(Incident),
            });
        }
    }
}
