/*
 * Registers the module's services, widget and tile builders, notification envelope builders and
 * pages with the workspace, and decides where the alarm report entry appears in the main menu.
 * RegisterTypes overrides the workspace module base, so the base decides when it runs. Inside it,
 * services and components are registered first. A combined feature-and-privilege check then either
 * nests the alarm report under an Alerts group or places it directly in the main menu.
 * OnInitialized adds nothing after registration.
 */
using System;
using Lantedor.Mobile.General.Components.Notifications;
using Lantedor.Mobile.General.Components.TileViews;
using Lantedor.Mobile.General.Components.Widgets;
using Lantedor.Mobile.General.Components.Widgets.User;
using Lantedor.Mobile.General.Components.Widgets.Web;
using Lantedor.Mobile.General.Pages;
using Lantedor.Mobile.General.Pages.Views;
using Lantedor.Mobile.General.Services;
using Lantedor.Mobile.Interface.Configuration;
using Lantedor.Mobile.Interfaces;
using static Lantedor.Mobile.Interfaces.Pages;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.EntityBrowser.Views;
using Lantedor.Resources;
using Lantedor.Workspace;
using Lantedor.Workspace.Modules;
using Lantedor.Workspace.Pages;

namespace Lantedor.Mobile.General
{
    /// <summary>
    /// The module.
    /// </summary>
    public sealed class Module : WorkspaceModuleBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Module"/> class.
        /// </summary>
        /// <param name="workspace">The workspace.</param>
        /// <param name="scClient">The sc client.</param>
        public Module(IWorkspace workspace, IWorkspaceSecurityCenterClient scClient) : base(workspace, scClient)
        {
        }

        protected override void RegisterTypes()
        {
            // Each service interface is mapped to one implementation class, so other components
            // can ask for the service by its interface.
            RegisterAndInstanciateSingletonService<IEventService, EventService>();
            RegisterAndInstanciateSingletonService<IAlarmService, AlarmService>();
            RegisterAndInstanciateSingletonService<IThreatLevelService, ThreatLevelService>();
            RegisterAndInstanciateSingletonService<IQrScanningService, QrScanningService>();
            RegisterComponent<WebTileViewBuilder>();
            RegisterComponent<AlarmWidgetBuilder>();
            RegisterComponent<AlarmInstanceWidgetBuilder>();
            RegisterComponent<AlarmInstanceActionsWidgetBuilder>();
            RegisterComponent<UserWidgetBuilder>();
            RegisterComponent<WebWidgetBuilder>();
            RegisterComponent<MacroWidgetBuilder>();
            RegisterComponent<SendMessageEnvelopeBuilder>();
            RegisterComponent<AlarmTriggeredEnvelopeBuilder>();
            // Each page class is tied to a page id, so navigation by that id resolves to the class
            // registered here.
            RegisterPage<MessagePage>(Interfaces.Pages.Message.Id);

            // All five conditions must hold: the Alarms and MissionControl features are enabled,
            // and the current identity has been granted all three listed privileges. If any one
            // check fails, the else branch runs instead.
            if (WorkspaceSecurityCenterClient.FeatureManager.IsEnabled(KnownFeatures.AlarmsId) &&
                WorkspaceSecurityCenterClient.IdentityClaims.GrantedPrivileges.Contains(new Guid("d72f6995-548c-4c38-a4fa-0fddd2a7674d"))
                && WorkspaceSecurityCenterClient.IdentityClaims.GrantedPrivileges.Contains(new Guid("{c1514a8e-a820-4d4b-a51f-e5c5802ca58b}")) &&
                WorkspaceSecurityCenterClient.FeatureManager.IsEnabled(KnownFeatures.MissionControlId) &&
                WorkspaceSecurityCenterClient.IdentityClaims.GrantedPrivileges.Contains(new Guid("{5bd2cd08-6084-4aa2-8fb0-ca0a8f6d1030}")))
            {
                // The Alerts group descriptor is registered before the alarm report descriptor
                // that names PageGroups.Alerts as its group.
                RegisterPageDescriptor(new PageGroupDescriptor(PageGroups.Alerts, PageContexts.MainMenu, ResourcesProvider.GetString("STE_LABEL_ALERTS"), Lantedor.Enums.Icons.ActiveAlarm, 5));
                RegisterPageDescriptor(new AlarmReportPageDescriptor(PageContexts.MainMenu, PageGroups.Alerts));
            }
            else
            {
                // Without a group argument, the alarm report sits directly in the main menu rather
                // than under an Alerts group.
                RegisterPageDescriptor(new AlarmReportPageDescriptor(PageContexts.MainMenu));
            }

            // The Reports group is registered in every case, whatever the result of the alarm
            // check above.
            RegisterPageDescriptor(new PageGroupDescriptor(PageGroups.Reports, PageContexts.MainMenu, ResourcesProvider.GetString("STR_REPORTS"), Lantedor.Enums.Icons.Reports, 5));
            RegisterPage<ThreatLevelsPage>(Interfaces.Pages.ThreatLevel.Id);
            // This page id comes from this assembly's Pages.Pages class, while the other ids come
            // from the shared Interfaces.Pages.
            RegisterPage<AlarmReportFilterPage>(Pages.Pages.AlarmReportFilter.Id);
            RegisterPage<MultiSelectionPage>(Interfaces.Pages.MultiSelection.Id);
            RegisterPage<WebPage>(Interfaces.Pages.Web.Id);
            RegisterPage<EntityBrowserFiltersPage>(Interfaces.Pages.EntityBrowserFilter.Id);
        }

        /// <summary>
        /// Left empty, since all setup happens in RegisterTypes.
        /// </summary>
        protected override void OnInitialized()
        {
        }
    }
}
