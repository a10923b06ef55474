/*
 * Drawer context for alarms that overrides only the privilege rule of its base class. Whatever
 * items are passed, a null list included, GetMainEntitiesPrivileges returns a new
 * EntitiesPrivileges with RequireNoPrivileges set. The items are never examined.
 */
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Widgets;
using Lantedor.Workspace;
using System.Collections.Generic;

namespace Lantedor.Mobile.General.Widgets
{
    /// <summary>
    /// Represents the alarm drawer context.
    /// </summary>
    public sealed class AlarmDrawerContext : DrawerContextBase
    {
        #region Construction

        /// <summary>
        /// Default constructor.
        /// </summary>
        public AlarmDrawerContext(IWorkspace workspace, IWorkspaceSecurityCenterClient workspaceSecurityCenterClient, IWidgetViewContext context)
            : base(workspace, workspaceSecurityCenterClient, context)
        {
        }

        #endregion

        #region Methods

        public override IEntitiesPrivileges GetMainEntitiesPrivileges(IList<object> items)
        {
            return new EntitiesPrivileges { RequireNoPrivileges = true };
        }

        #endregion
    }
}
