/*
 * Gathers the entities and privilege requests for a drawer that shows alarm instances.
 * GetMainEntitiesAsync keeps single alarm instances and groups of them as they are, and for a map
 * object asks the alarm service for that entity's active alarms. GetSecondaryEntitiesAsync does
 * the same sorting and also awaits the alarm service for the entities related to an alarm. The two
 * privilege methods scan the items they are given: alarm items need no privileges, and in the
 * secondary pass any other entity, or a video item's camera, is requested with the privilege guids
 * its entity type maps to. The alarm service, set once in the constructor, is the only state.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Widgets;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using IAlarmInstance = Lantedor.Mobile.Interfaces.Services.IAlarmInstance;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Workspace;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Workspace.Components.Widgets;
using Lantedor.Workspace.SecurityCenterClient;

namespace Lantedor.Mobile.General.Components.Widgets
{
    public sealed class AlarmInstanceDrawerContext : DrawerContextBase
    {
        /// <summary>
        /// May be null; both async gathering methods then return null instead of a list.
        /// </summary>
        private readonly IAlarmService _alarmService;

        public AlarmInstanceDrawerContext(IWorkspace workspace, IWorkspaceSecurityCenterClient workspaceSecurityCenterClient, IAlarmService alarmService, IWidgetViewContext context)
            : base(workspace, workspaceSecurityCenterClient, context)
        {
            _alarmService = alarmService;
        }

        /// <summary>
        /// Output order follows the input order, and items of any type not matched below are
        /// dropped.
        /// </summary>
        public override Task<IList<object>> GetMainEntitiesAsync(IList<object> items)
        {
            // Nothing to gather without items or an alarm service; the result here is a completed
            // task holding null, as in the base, so callers stop.
            if (items?.Any() != true || _alarmService == null)
                return Task.FromResult<IList<object>>(null);

            var list = new List<object>();
            foreach (var item in items)
            {
                switch (item)
                {
                    case IAlarmInstance instance:
                        list.Add(item);
                        break;

                    // A group is added as one element, not flattened, so the result can mix single
                    // instances and whole sequences.
                    case IEnumerable<IAlarmInstance> alarmInstances:
                        list.Add(alarmInstances);
                        break;

                    case IEntityMapObject mapObject:
                        {
                            // Looks up alarms by the map object's entity id; the collection is
                            // added as one element, and only when it holds at least one alarm.
                            var instances = _alarmService.GetEntityActiveAlarms(mapObject.EntityId);
                            if (instances?.Count > 0)
                            {
                                list.Add(instances);
                            }
                            break;
                        }
                }
            }

            return Task.FromResult((IList<object>)list);
        }

        /// <summary>
        /// Items are enumerated without a null check, so callers must pass a list.
        /// </summary>
        public override IEntitiesPrivileges GetMainEntitiesPrivileges(IList<object> items)
        {
            var result = new EntitiesPrivileges();

            foreach (var item in items)
            {
                switch (item)
                {
                    case IAlarmInstance _:
                    // Matches only a concrete List of alarm instances; other sequence types add
                    // nothing here.
                    case List<IAlarmInstance> _:
                        // The flag is only ever set, never cleared, so one alarm item anywhere in
                        // the list is enough.
                        result.RequireNoPrivileges = true;
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Related-entity lookups are awaited one item at a time, so results keep the input order.
        /// </summary>
        public override async Task<IList<object>> GetSecondaryEntitiesAsync(IList<object> items)
        {
            if (items?.Any() != true || _alarmService == null)
                return default;

            var result = new List<object>();

            foreach (var item in items)
            {
                switch (item)
                {
                    case IAlarmInstance alarmInstance:
                        {
                            // The related entities come before the alarm itself: alarm A with
                            // related [cam1, door1] yields [cam1, door1, A].
                            var entities = await _alarmService.GetRelevantEntities(alarmInstance);
                            result.AddRange(entities);
                            result.Add(alarmInstance);
                            break;
                        }

                    case IEntityMapObject mapObject:
                        {
                            var alarmInstances = _alarmService.GetEntityActiveAlarms(mapObject.EntityId);
                            if (alarmInstances?.Count > 0)
                            {
                                // Only the first active alarm's related entities are fetched; the
                                // whole alarm collection is added after them as one element, e.g.
                                // alarms [A1, A2] yield [entities of A1, [A1, A2]].
                                var alarmInstance = alarmInstances.FirstOrDefault();
                                if (alarmInstance != null)
                                {
                                    var entitiesToAdd = await _alarmService.GetRelevantEntities(alarmInstance);
                                    result.AddRange(entitiesToAdd);
                                }
                                result.Add(alarmInstances);
                            }
                            break;
                        }
                }
            }

            return result;
        }

        public override IEntitiesPrivileges GetSecondaryEntitiesPrivileges(IList<object> items)
        {
            var result = new EntitiesPrivileges();

            foreach (var item in items)
            {
                switch (item)
                {
                    case IAlarmInstance _:
                    case List<IAlarmInstance> _:
                        result.RequireNoPrivileges = true;
                        break;
                    default:
                        {
                            // A video item's camera takes precedence; otherwise the item is used
                            // only if it is itself an entity.
                            Entity targetEntity = (item as VideoWidgetData)?.Camera ?? item as Entity;
                            // Entities whose type has no known privilege guids are skipped without
                            // a request.
                            if (targetEntity != null && PrivilegeHelper.TryGetPrivilegesGuids(targetEntity.EntityType, out var priviledges))
                            {
                                result.AddRequest(targetEntity, priviledges);
                            }
                            break;
                        }
                }

            }

            return result;
        }
    }
}
