/*
 * Turns a selection of output devices or device map objects into output entities fetched through
 * the entity cache and wrapped with any map behaviors, and builds the privilege requests for the
 * selection's output devices. Items of other types are skipped by both methods.
 */
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.IntrusionDetection.Maps;
using Lantedor.Mobile.Windows.Controls.Widgets;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Workspace;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Workspace.RestWrappers.Entities;
using Lantedor.Workspace.SecurityCenterClient;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Lantedor.Mobile.IntrusionDetection.Components.Widgets
{
    public sealed class OutputDrawerContext : DrawerContextBase
    {
        #region Public methods

        public OutputDrawerContext(IWorkspace workspace, IWorkspaceSecurityCenterClient workspaceSecurityCenterClient, IWidgetViewContext context)
            : base(workspace, workspaceSecurityCenterClient, context)
        {
        }

        public override async Task<IList<object>> GetMainEntitiesAsync(IList<object> items)
        {
            // A null or empty selection yields null, not an empty list, so callers must handle
            // null.
            if (items == null || !items.Any())
            {
                return null;
            }

            var result = new List<object>();
            foreach (var item in items)
            {
                IntrusionOutputDeviceEntityWrapper output = null;
                switch (item)
                {
                    // The map object is cast to IEntityMapObject to read the entity id, and its
                    // behaviors go into the wrapper; a direct output entity below is wrapped with
                    // null behaviors.
                    case IDeviceMapObject mapObject:
                        var entity = await EntityCache.GetEntityAsync<OutputDeviceEntity>(((IEntityMapObject)mapObject).EntityId, true);
                        output = new IntrusionOutputDeviceEntityWrapper(entity, mapObject.Behaviors);
                        break;
                    case IOutputDeviceEntity outputDeviceEntity:
                       entity = await EntityCache.GetEntityAsync<OutputDeviceEntity>(outputDeviceEntity.Id, true);
                        output = new IntrusionOutputDeviceEntityWrapper(entity, null);
                        break;
                }
                // output stays null only for items matching neither case, so those are dropped
                // while matched items keep their order; for example, one map object and one string
                // give a single wrapper.
                if (output != null)
                {
                    result.Add(output);
                }
            }
            return result;
        }

        public override IEntitiesPrivileges GetMainEntitiesPrivileges(IList<object> items)
        {
            var entitiesPrivileges = new EntitiesPrivileges();

            // Only IOutputDeviceEntity items add a request; map objects add none, so a selection
            // of map objects alone gives an empty set.
            foreach (var item in items)
            {
                if (item is IOutputDeviceEntity input)
                {
                    entitiesPrivileges.AddRequest(input, PrivilegeHelper.IntrusionOutputDevicePrivileges);
                }
            }

            return entitiesPrivileges;
        }

        #endregion
    }
}
