/*
 * Narrows a drawer's selected items to incident map objects and states that showing them needs no
 * privileges. IncidentWidgetBuilder creates and initializes this context, and the widget framework
 * then asks it for the drawer's main entities.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Correlation.Maps;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Widgets;
using Lantedor.Workspace;

namespace Lantedor.Mobile.Correlation.Components.Widgets
{
    public sealed class IncidentDrawerContext : DrawerContextBase
    {
        public IncidentDrawerContext(IWorkspace workspace, IWorkspaceSecurityCenterClient workspaceSecurityCenterClient, IWidgetViewContext context)
            : base(workspace, workspaceSecurityCenterClient, context)
        {
        }

        /// <summary>
        /// Keeps only IncidentMapObject items, in their original order. For example, three items
        /// where only the second is an incident give a one-element list.
        /// </summary>
        public override Task<IList<object>> GetMainEntitiesAsync(IList<object> items)
        {
            if (items == null || !items.Any())
                return null;

            var managedItems = new List<object>();
            foreach (var item in items)
            {
                if (item is IncidentMapObject)
                {
                    managedItems.Add(item);
                }
            }

            return Task.FromResult<IList<object>>(managedItems);
        }

        public override IEntitiesPrivileges GetMainEntitiesPrivileges(IList<object> items) => new EntitiesPrivileges
        {
            RequireNoPrivileges = true
        };
    }
}
