/*
 * Drawer context for the datum widget: of the selected items it keeps only datum map objects as
 * the main entities, and it asks for no privileges to show them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Widgets;
using Lantedor.Workspace;
using Lantedor.Workspace.Components.Widgets;


namespace Lantedor.Mobile.Correlation.Components.Widgets
{
	public sealed class DatumDrawerContext : DrawerContextBase
	{
		public DatumDrawerContext(IWorkspace workspace, 
			IWorkspaceSecurityCenterClient workspaceSecurityCenterClient, 
			IWidgetViewContext context) 
			: base(workspace, workspaceSecurityCenterClient, context)
		{
		}

		public override Task<IList<object>> GetMainEntitiesAsync(IList<object> items)
		{
			if ((items == null) || !items.Any()) return null;

			var lst = new List<object>();

			foreach( var item in items )
			{
				// Items of any other type are dropped, so a mixed selection keeps only its datum
				// objects and a selection with none of them gives an empty list.
				if( item is IDatumMapObject)
				{
					lst.Add(item);
				}
			}

			return Task.FromResult((IList<object>)lst);
		}

		public override IEntitiesPrivileges GetMainEntitiesPrivileges(IList<object> items)
		{
			return new EntitiesPrivileges
			{
				RequireNoPrivileges = true
			};
		}
	}
}
