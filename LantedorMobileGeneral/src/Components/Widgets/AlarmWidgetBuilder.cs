/*
 * Decides when the alarm-entity widget applies and creates its drawer context and view model.
 * IsSupported needs the alarms feature enabled and exactly one managed item: an AlarmEntity, or a
 * map object that is of the "Alarms" type or whose entity has active alarms. The alarm service is
 * used only in that check; the AlarmDrawerContext it creates receives just the workspace, client
 * and context.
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
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Workspace;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Workspace.Components.Widgets;
using Lantedor.Mobile.General.Components.Widgets.ViewModels;
using Lantedor.Mobile.General.Widgets;
using Lantedor.Mobile.Windows.Controls.Widgets;
using Lantedor.Mobile.Windows.Controls.Widgets.ViewModels;

namespace Lantedor.Mobile.General.Components.Widgets
{
    public sealed class AlarmWidgetBuilder : WidgetBuilderBase
    {
        private readonly IAlarmService _alarmService;

        /// <summary>
        /// Differs from the alarm-instance builder's list by caching PlaybackPreTriggerTime in
        /// place of EnableProcedure.
        /// </summary>
        public override Dictionary<string, FieldList> EntityCacheFields => new Dictionary<string, FieldList>
        {
            { "Alarms", new FieldList(new[] { "AlarmVideoMode", "PlaybackPreTriggerTime" }) }
        };

        public override Guid UniqueId => new Guid("{60e8a170-4fbf-4262-a230-d3a8b21bfb4a}");

        public AlarmWidgetBuilder(IContainer container)
            : base(container, 0)
        {
            _alarmService = container.Resolve<IAlarmService>();
        }

        public override async Task<IDrawerContext> CreateDrawerContextAsync(IWidgetViewContext context, IEntityCacheTask entityCache = null)
        {
            var drawerContext = new AlarmDrawerContext(Workspace, WorkspaceSecurityCenterClient, context);
            await drawerContext.InitializeAsync(Workspace, context, entityCache);

            return drawerContext;
        }

        public override IWidgetViewModel CreateViewModel(IWidgetViewContext context) => InstanciateViewModel<AlarmWidgetViewModel>(context);

        public override async Task<bool> IsSupported(IWidgetViewContext context)
        {
            if (!WorkspaceSecurityCenterClient.FeatureManager.IsEnabled(KnownFeatures.AlarmsId))
            {
                return false;
            }

            bool isAlarmEntity = false;
            var entities = context.ManagedItems;
            if (entities.Count == 1)
            {
                // Count is exactly one here, so First cannot throw.
                var entity = entities.First();
                switch (entity)
                {
                    case AlarmEntity _:
                        isAlarmEntity = true;
                        break;

                    case IEntityMapObject mapObject:
                        {
                            // Both checks always run; either one alone makes the item supported,
                            // and the active-alarm lookup does not reset a true result.
                            if (await IsMapObjectOfTypeAsync(context, mapObject, "Alarms"))
                            {
                                isAlarmEntity = true;
                            }

                            // A map object that is not an alarm entity still qualifies when its
                            // entity has active alarms.
                            var instances = _alarmService.GetEntityActiveAlarms(mapObject.EntityId);
                            if (instances?.Any() == true)
                            {
                                isAlarmEntity = true;
                            }
                            break;
                        }
                }
            }
            // False unless one of the branches above set it.
            return isAlarmEntity;
        }

        public override Task<IList<Type>> GetSupportedTypes(IWidgetViewContext context)
        {
            var supportedTypes = new List<Type>()
            {
                typeof(AlarmEntity)
            };
            return Task.FromResult((IList<Type>)supportedTypes);
        }
    }
}
