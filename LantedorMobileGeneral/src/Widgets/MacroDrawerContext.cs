/*
 * Drawer context for macros: it resolves map-object items to MacroEntity records through the
 * entity cache. Like the alarm context, it declares that no privileges are required for any item
 * list.
 */
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Widgets;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using static Lantedor.Sdk.Rest.Client.Client.SecurityCenterClient;
using Lantedor.Workspace;
using Lantedor.Workspace.Components.Maps;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Lantedor.Mobile.General.Widgets
{
    /// <summary>
    /// Represents the macro drawer context.
    /// </summary>
    public sealed class MacroDrawerContext : DrawerContextBase
    {
        #region Construction

        /// <summary>
        /// Default constructor.
        /// </summary>
        public MacroDrawerContext(IWorkspace workspace, IWorkspaceSecurityCenterClient workspaceSecurityCenterClient, IWidgetViewContext context)
            : base(workspace, workspaceSecurityCenterClient, context)
        {
        }

        #endregion

        #region Methods

        public async Task<IList<object>> GetMainEntities(IList<object> items)
        {
            // A null or empty list yields null rather than an empty list, so callers must handle
            // both null and an empty result.
            if (items == null || !items.Any())
                return null;

            var macroEntities = new List<object>();
            foreach (var entity in items)
            {
                // Items that are not map objects are skipped. Lookups are awaited one at a time in
                // item order and null results are dropped, so [map object A, "x", map object B]
                // with no macro found for B gives [macro A].
                if (!(entity is IEntityMapObject mapObject))
                    continue;

                var macro = await EntityCache.GetEntityAsync<MacroEntity>(mapObject.EntityId, true);
                if (macro != null)
                    macroEntities.Add(macro);
            }

            return macroEntities;
        }

        public override IEntitiesPrivileges GetMainEntitiesPrivileges(IList<object> items)
        {
            return new EntitiesPrivileges { RequireNoPrivileges = true };
        }

        #endregion
    }
}
