/*
 * Decides when the alarm-instance widget applies and creates its drawer context and view model.
 * IsSupported needs the alarms feature enabled and exactly one managed item: an alarm instance, a
 * group of them, or a map object whose entity has active alarms. The alarm service is resolved
 * once from the container and handed to each AlarmInstanceDrawerContext it creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DryIoc;
using Lantedor.Mobile.Interface.Configuration;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using IAlarmInstance = Lantedor.Mobile.Interfaces.Services.IAlarmInstance;
using Lantedor.Workspace;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Workspace.Components.Widgets;
using Lantedor.Mobile.General.Components.Widgets.ViewModels;
using Lantedor.Mobile.Windows.Controls.Widgets;
using Lantedor.Mobile.Windows.Controls.Widgets.ViewModels;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Mobile.General.Components.Widgets
{
    public sealed class AlarmInstanceWidgetBuilder : WidgetBuilderBase
    {
        private readonly IAlarmService _alarmService;

        /// <summary>
        /// Expression-bodied, so each read builds a new dictionary naming the alarm fields to
        /// cache.
        /// </summary>
        public override Dictionary<string, FieldList> EntityCacheFields => new Dictionary<string, FieldList>
        {
            { "Alarms", new FieldList(new[] { "AlarmVideoMode", "EnableProcedure" }) }
        };

        public override Guid UniqueId => new Guid("{D780E90E-6962-4928-9C34-925B6D6AD16B}");

        public AlarmInstanceWidgetBuilder(IContainer container)
            : base(container, 2)
        {
            // Resolved at construction, so IAlarmService must be registered in the container
            // before this builder is created.
            _alarmService = container.Resolve<IAlarmService>();
        }

        public override async Task<IDrawerContext> CreateDrawerContextAsync(IWidgetViewContext context, IEntityCacheTask entityCache = null)
        {
            var drawerContext = new AlarmInstanceDrawerContext(Workspace, WorkspaceSecurityCenterClient, _alarmService, context);
            // Initialization is awaited here so callers only ever receive a ready context.
            await drawerContext.InitializeAsync(Workspace, context, entityCache);

            return drawerContext;
        }

        public override IWidgetViewModel CreateViewModel(IWidgetViewContext context)
        {
            return InstanciateViewModel<AlarmInstanceWidgetViewModel>(context);
        }

        public override Task<bool> IsSupported(IWidgetViewContext context)
        {
            // The feature check comes first, so no alarm lookups run when alarms are disabled.
            if (!WorkspaceSecurityCenterClient.FeatureManager.IsEnabled(KnownFeatures.AlarmsId))
            {
                return Task.FromResult(false);
            }

            bool isSingleAlarm = false;
            var entities = context.ManagedItems;
            // A selection of zero or several items always reports unsupported.
            if (entities.Count == 1)
            {
                var entity = entities.FirstOrDefault();
                switch (entity)
                {
                    case IAlarmInstance _:
                    // A whole group of alarm instances counts as the single managed item.
                    case IEnumerable<IAlarmInstance> _:
                        isSingleAlarm = true;
                        break;

                    case IEntityMapObject mapObject:
                        {
                            // A map object qualifies only while its entity has at least one active
                            // alarm at the moment of the check.
                            var instances = _alarmService.GetEntityActiveAlarms(mapObject.EntityId);
                            if (instances?.Any() == true)
                            {
                                isSingleAlarm = true;
                            }
                            break;
                        }
                }
            }
            return Task.FromResult(isSingleAlarm);
        }

        public override Task<IList<Type>> GetSupportedTypes(IWidgetViewContext context)
        {
            // The same single type is returned whatever the context holds.
            var supportedTypes = new List<Type>()
            {
                typeof(IAlarmInstance)
            };

            return Task.FromResult((IList<Type>)supportedTypes);
        }
    }
}
