/*
 * Registers the access-control pages and widget with the workspace under the licence key given in
 * the attribute. The two navigable pages are keyed by the string Ids in Pages, and the access
 * report is added through a descriptor for the main-menu context.
 */
using Lantedor.Mobile.AccessControl.Components.Widgets;
using Lantedor.Mobile.AccessControl.Pages.Views;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Workspace;
using Lantedor.Workspace.Attributes;
using Lantedor.Workspace.Modules;

namespace Lantedor.Mobile.AccessControl
{
    [Licensable("AccessControlEnabled")]
    public sealed class Module : WorkspaceModuleBase
    {
        public Module(IWorkspace workspace, IWorkspaceSecurityCenterClient scClient) : base(workspace, scClient)
        {
            
        }
        
        protected override void RegisterTypes()
        {
            RegisterPage<OverrideDoorSchedulePage>(Pages.Pages.OverrideDoorSchedule.Id);
            RegisterPage<DoorActivitiesPage>(Pages.Pages.DoorActivitiesPage.Id);
            RegisterComponent<DoorWidgetBuilder>();
            // The access report is registered only through this descriptor, not with RegisterPage,
            // so it is reached through the descriptor's PageType.
            RegisterPageDescriptor(new Pages.AccessReportPageDescriptor(Mobile.Interfaces.PageContexts.MainMenu));
        }

        protected override void OnInitialized()
        {
        }
    }
}
