/*
 * Builds the privilege requests for the LPR unit widget's drawer, on top of the shared drawer
 * setup in DrawerContextBase.
 */
using System.Collections.Generic;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Widgets;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Workspace;
using Lantedor.Workspace.SecurityCenterClient;

namespace Lantedor.Mobile.AutoVu.Components.Widgets
{
	public sealed class LprUnitDrawerContext : DrawerContextBase
	{
		public LprUnitDrawerContext(IWorkspace workspace, IWorkspaceSecurityCenterClient workspaceSecurityCenterClient, IWidgetViewContext context)
			: base(workspace, workspaceSecurityCenterClient, context) { }
		
		/// <summary>
		/// Each item is checked against the two entity types, and the matching privilege set is
		/// requested for it. Any other item is skipped, so an empty or unrelated list gives an
		/// EntitiesPrivileges with no requests.
		/// </summary>
		public override IEntitiesPrivileges GetMainEntitiesPrivileges(IList<object> items)
		{
			var privileges = new EntitiesPrivileges();

			foreach (var item in items)
			{
				if (item is LprUnitEntity lprUnit)
					privileges.AddRequest(lprUnit, PrivilegeHelper.LprUnitPrivileges);
				else if (item is PatrollerEntity patroller)
					privileges.AddRequest(patroller, PrivilegeHelper.PatrollerPrivileges);
			}

			return privileges;
		}
	}
}
