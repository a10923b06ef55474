/*
 * Wires the correlation module into the workspace by registering its services, map and widget
 * components, pages and one page descriptor inside RegisterTypes. Its attributes link the module
 * to FeaturePublisher and to that publisher's MainFeatureId, so the module and the feature
 * declaration share one identifier. OnInitialized adds no behaviour after registration.
 */
using Lantedor.Mobile.Correlation.Components;
using Lantedor.Mobile.Correlation.Components.MapSearchers;
using Lantedor.Mobile.Correlation.Components.Widgets;
using Lantedor.Mobile.Correlation.Pages;
using Lantedor.Mobile.Correlation.Services;
using Lantedor.Mobile.Correlation.Pages.Views;
using Lantedor.Workspace;
using Lantedor.Workspace.Attributes;
using Lantedor.Workspace.Modules;
using Lantedor.Mobile.Interfaces.Services;

namespace Lantedor.Mobile.Correlation
{
    /// <summary>
    /// Entry point for custom module.
    /// </summary>
    [FeaturePublishing(typeof(FeaturePublisher))]
    [FeatureAvailability(FeaturePublisher.MainFeatureId)]
    public sealed class Module : WorkspaceModuleBase
    {
        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="workspace">Workspace.</param>
        /// <param name="scClient">SC Client.</param>
        public Module(IWorkspace workspace, IWorkspaceSecurityCenterClient scClient) : base(workspace, scClient)
        {
        }

        #endregion

        #region Protected Methods

        /// <inheritdoc/>
        protected override void RegisterTypes()
        {
            #region Services

            // Each service interface is mapped to one implementation as a singleton, so every
            // consumer that resolves the interface shares the same instance.
            RegisterSingletonService<ICorrelationService, CorrelationService>();
            RegisterSingletonService<IDatumFormattingService, DatumFormattingService>();
            RegisterSingletonService<IIncidentService, IncidentService>();

            #endregion

            #region Components

            // Datum and incident each get a map object provider, a map object view builder and a
            // widget builder, and datum alone also gets a map searcher.
            RegisterComponent<DatumMapObjectProvider>();
            RegisterComponent<DatumMapObjectViewBuilder>();
            RegisterComponent<DatumWidgetBuilder>();
            RegisterComponent<DatumMapSearcher>();
            RegisterComponent<IncidentMapObjectProvider>();
            RegisterComponent<IncidentMapObjectViewBuilder>();
            RegisterComponent<IncidentWidgetBuilder>();

            #endregion

            #region Pages

            // Pages are registered under the ids defined in Pages.Pages, so anything opening them
            // must use those same ids.
            RegisterPage<DatumDetailsPage>(Pages.Pages.DatumDetails.Id);
            RegisterPage<CreateIncidentPage>(Pages.Pages.CreateIncident.Id);
            // Unlike the two pages above, the gunshot report is registered through a descriptor
            // that is given the main menu page context.
            RegisterPageDescriptor(new Pages.GunshotReportPageDescriptor(Mobile.Interfaces.PageContexts.MainMenu));

            #endregion
        }

        /// <inheritdoc/>
        protected override void OnInitialized()
        {
        }

        #endregion
    }
}
