/*
 * Drawer context for tile plugins. It turns tile plugin entities and map objects into
 * TilePluginEntity records fetched from the entity cache and reports that no entity privileges are
 * required. It checks a single claim instead: a plugin with a URL needs the privilege whose Guid
 * is also named in the class's PrivilegeUsage attribute.
 */
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Widgets;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using static Lantedor.Sdk.Rest.Client.Client.SecurityCenterClient;
using Lantedor.Workspace;
using Lantedor.Workspace.Attributes;
using Lantedor.Workspace.Components.Maps;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Lantedor.Mobile.General.Widgets
{
    /// <summary>
    /// Represents the tile plugin drawer context.
    /// </summary>
    [PrivilegeUsage("{bc1dc983-3dd1-4667-bf8d-50531d7c6bd7}")]
    public sealed class TilePluginDrawerContext : DrawerContextBase
    {
        #region Construction

        /// <summary>
        /// Default constructor.
        /// </summary>
        public TilePluginDrawerContext(IWorkspace workspace, IWorkspaceSecurityCenterClient workspaceSecurityCenterClient, IWidgetViewContext context)
            : base(workspace, workspaceSecurityCenterClient, context)
        {
        }

        #endregion

        #region Methods

        public override async Task<IList<object>> GetMainEntitiesAsync(IList<object> items)
        {
            if (items == null || !items.Any())
                return null;

            var macroEntities = new List<object>();
            foreach (var item in items)
            {
                TilePluginEntity tilePlugin = null;
                switch (item)
                {
                    case TilePluginEntity entity:
                        // An entity already typed as TilePluginEntity is looked up again by its
                        // Id; the result is whatever the cache returns, and a null result drops
                        // the item.
                        tilePlugin = await EntityCache.GetEntityAsync<TilePluginEntity>(entity.Id, true);
                        break;
                    case IEntityMapObject mapObject:
                        tilePlugin = await EntityCache.GetEntityAsync<TilePluginEntity>(mapObject.EntityId, true);
                        break;
                }

                if (tilePlugin != null)
                {
                    macroEntities.Add(tilePlugin);
                }
            }

            return macroEntities;
        }

        public override IEntitiesPrivileges GetMainEntitiesPrivileges(IList<object> items)
        {
            return new EntitiesPrivileges { RequireNoPrivileges = true };
        }

        protected override bool VerifyClaimsAvailability(IList<object> items, TokenIdentityClaims claims)
        {
            // Only TilePluginEntity items are checked, so map objects and other types never fail.
            // The first plugin with a non-blank URL decides the result alone and later plugins are
            // not examined: [plugin without URL, plugin with URL] returns whether that privilege
            // is granted.
            foreach (var item in items)
            {
                if (item is TilePluginEntity plugin)
                {
                    if (!string.IsNullOrWhiteSpace(plugin.Url))
                    {
                        bool isTileExternalUrlAvailable = claims.GrantedPrivileges.Contains(new Guid("{BC1DC983-3DD1-4667-BF8D-50531D7C6BD7}"));
                        return isTileExternalUrlAvailable;
                    }
                }
            }

            // Reached when no plugin has a non-blank URL, including an empty list.
            return true;
        }
        #endregion
    }
}
