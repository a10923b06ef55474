/*
 * Plugs AutoVu into the workspace. The class attributes tie the module to a license key and to the
 * feature from FeaturePublisher. RegisterTypes adds one main-menu page descriptor, three
 * components and five pages, each page keyed by an Id string.
 */
using Lantedor.Mobile.AutoVu.Components.MapObjectProviders;
using Lantedor.Mobile.AutoVu.Components.MapObjectViewBuilders;
using Lantedor.Mobile.AutoVu.Components.Widgets;
using Lantedor.Mobile.AutoVu.Pages;
using Lantedor.Mobile.AutoVu.Pages.Views;
using Lantedor.Mobile.Interfaces;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Workspace;
using Lantedor.Workspace.Attributes;
using Lantedor.Workspace.Modules;

namespace Lantedor.Mobile.AutoVu
{
    /// <summary>
    /// Registers the AutoVu pages, page descriptors and components.
    /// </summary>
    [Licensable("AutoVuEnabled")]
    [FeaturePublishing(typeof(FeaturePublisher))]
    [FeatureAvailability(FeaturePublisher.MainFeatureId)]
    public sealed class Module : WorkspaceModuleBase
    {
        public Module(IWorkspace workspace, IWorkspaceSecurityCenterClient scClient) : base(workspace, scClient)
        {
        }

        protected override void RegisterTypes()
        {
            RegisterPageDescriptor(new PlateReportPageDescriptor(PageContexts.MainMenu));
            RegisterComponent<LprWidgetBuilder>();
            RegisterComponent<PatrollersMapObjectProvider>();
            RegisterComponent<PatrollersMapObjectViewBuilder>();
            // This page Id comes from Interfaces.Pages, while the four pages below take their Ids
            // from the Pages class in this module's Pages namespace.
            RegisterPage<NewWantedPage>(Interfaces.Pages.NewWanted.Id);
            RegisterPage<ReadDetailsPage>(Pages.Pages.ReadDetails.Id);
            RegisterPage<HitDetailsPage>(Pages.Pages.HitDetails.Id);
            RegisterPage<PlateReportFilterPage>(Pages.Pages.PlateReportFilter.Id);
            RegisterPage<HitRulesFilterPage>(Pages.Pages.HitRulesFilter.Id);
        }

        /// <summary>
        /// Initialization adds nothing beyond the registrations made in RegisterTypes.
        /// </summary>
        protected override void OnInitialized()
        {
        }
    }
}
