namespace Lantedor.Mobile.MissionControl
{
    using System;
    using System.Linq;

    using Lantedor.Mobile.Interfaces;
    using Lantedor.Mobile.Interfaces.Services;
    using Lantedor.Mobile.MissionControl.ExternalActions;
    using Lantedor.Mobile.MissionControl.Maps;
    using Lantedor.Mobile.MissionControl.Pages;
    using Lantedor.Mobile.MissionControl.Pages.ViewModels;
    using Lantedor.Mobile.MissionControl.Pages.Views;
    using Lantedor.Mobile.MissionControl.Services;
    using Lantedor.Mobile.MissionControl.Services.Api;
    using Lantedor.Mobile.MissionControl.Widgets;
    using Lantedor.Workspace;
    using Lantedor.Workspace.Attributes;
    using Lantedor.Workspace.Modules;

    /// <summary>
    /// The module is available only under the main feature published by FeaturePublisher.
    /// </summary>
    [FeaturePublishing(typeof(FeaturePublisher))]
    [FeatureAvailability(FeaturePublisher.MainFeatureId)]
    /// <summary>
    /// Mission Control Module.
    /// </summary>
    public sealed class Module : WorkspaceModuleBase
    {
        public static readonly Guid IncidentManagerGuid = new Guid("{9E58371C-45CD-4557-ABDE-3A4FB9BC217C}");
        private readonly IWorkspace _workspace;

        /// <summary>
        /// Initializes a new instance of the <see cref="Module" /> class.
        /// </summary>
        /// <param name="workspace">The workspace.</param>
        /// <param name="scClient">The mobile Security Center client.</param>
        public Module(IWorkspace workspace, IWorkspaceSecurityCenterClient scClient) : base(workspace, scClient)
        {
            this._workspace = workspace;
        }

        #region WorkspaceModuleBase
        /// <summary>
        /// Perform type registration in the container. This method is called before the module is initialized.
        /// </summary>
        protected override void RegisterTypes()
        {
            // Services
            RegisterService<IIncidentCategoryApiService, IncidentCategoryApiService>();
            RegisterService<IIncidentTypeApiService, IncidentTypeApiService>();
            RegisterService<IMCIncidentApiService, IncidentApiService>();
            RegisterService<IIncidentTriggerService, IncidentTriggerService>();
            RegisterService<IIncidentProvider, IncidentProvider>();
            RegisterService<IIncidentIconApiService, IncidentIconApiService>();
            RegisterService<IIncidentActionsService, IncidentActionsService>();
            RegisterService<IIncidentPriorityService, IncidentPriorityService>();
            RegisterService<IIncidentStateService, IncidentStateService>();
            RegisterService<IIncidentProceduresService, IncidentProceduresService>();
            RegisterService<IIncidentEventsService, IncidentEventsService>();
            RegisterService<IActivitiesBuilderService, ActivitiesBuilderService>();
            RegisterExternalAction<TriggerIncidentOnEntityAction>();
            RegisterExternalAction<TriggerIncidentOnMapAction>();

            // Singleton services
            RegisterAndInstanciateSingletonService<IIncidentEventsReceiver, IncidentEventsReceiver>();
            RegisterAndInstanciateSingletonService<IIncidentCountApiService, IncidentCountApiService>();

            RegisterService<IVideoWidgetDataExtractorService, VideoWidgetDataExtractorService>();

            // Pages
            // register the menu item, the option to show in the main menu relies on a feature being enabled or not.
            // This logic is hardcoded in option mobile server.

            // Try to find the "Alerts" group inside the main menu.
            var alertsGroup = _workspace
                .Pages
                .OfType<Lantedor.Workspace.Pages.IPageGroup>()
                .Where(pageGroup => pageGroup.Context == PageContexts.MainMenu)
                .FirstOrDefault(g => g.UniqueId == PageGroups.Alerts);

            // The incident page goes into the main menu's Alerts group when that group exists.
            // Otherwise it is added to the main menu without a group. The lookup reads the
            // workspace pages as they are at registration time.
            RegisterPageDescriptor(alertsGroup != null
                ? new IncidentPageDescriptor(PageContexts.MainMenu, PageGroups.Alerts)
                : new IncidentPageDescriptor(PageContexts.MainMenu));

            RegisterPage<IncidentPage>(Pages.Pages.Incident.Id);
            RegisterPage<IncidentTriggerPage>(Pages.Pages.IncidentTrigger.Id);
            RegisterPage<IncidentTypeListPage>(Pages.Pages.IncidentTypeList.Id);
            RegisterPage<ProceduresPage>(Pages.Pages.Procedures.Id);

            // Register components
            RegisterComponent<IncidentOverviewWidgetBuilder>();

            // Register input text dialog
            RegisterPage<PlaceOnHoldPage>(PlaceOnHoldPage.PageId);
            // The input text page is registered under the id from its parameters type, not from
            // Pages.Pages.
            RegisterPage<InputTextPage>(InputTextPageParameters.Id);
            RegisterPage<LatestActivityPage>(Pages.Pages.LatestActivity.Id);

            // Map object provider and view builder are registered together so incidents can both
            // appear on and be drawn on the map.
            RegisterComponent<IncidentMapObjectProvider>();
            RegisterComponent<IncidentMapObjectViewBuilder>();
        }

        /// <summary>
        /// Called right after the module is initialized, during the OnLoaded event.
        /// </summary>
        protected override void OnInitialized()
        {
        }

        /// <summary>
        /// A type is supported only when the base check passes and the user holds this granted
        /// privilege. A missing client or missing identity claims makes the comparison with true
        /// fail, so the type is reported unsupported.
        /// </summary>
        protected override bool IsSupported(Type typeToCheck)
        {
            return base.IsSupported(typeToCheck) &&
                WorkspaceSecurityCenterClient?.IdentityClaims?.GrantedPrivileges.Contains(new Guid("{5bd2cd08-6084-4aa2-8fb0-ca0a8f6d1030}")) == true;
        }
        #endregion
    }
}
