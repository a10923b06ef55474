/*
 * Offers an alarm-actions widget only when the alarm feature is enabled on the server and the
 * first managed item is an alarm instance or a list of them. Its view model is created through the
 * base class's InstanciateViewModel. The entity cache is asked to load three extra fields for
 * "Alarms" entries, and the builder declares IAlarmInstance as its only supported type.
 */
using DryIoc;
using Lantedor.Mobile.Interface.Configuration;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.General.Components.Widgets.ViewModels;
using Lantedor.Mobile.Windows.Controls.Widgets;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using IAlarmInstance = Lantedor.Mobile.Interfaces.Services.IAlarmInstance;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Workspace.Components.Widgets;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Lantedor.Mobile.General.Components.Widgets
{
    /// <summary>
    /// Represents the builder for the <see cref="AlarmInstanceActionsWidgetViewModel"/>.
    /// </summary>
    public sealed class AlarmInstanceActionsWidgetBuilder : WidgetBuilderBase
    {
        #region Properties

        /// <inheritdoc/>
        public override Guid UniqueId => new Guid("{CEC5FED5-63CC-4ECB-B8F6-63DDF5BDE022}");

        /// <inheritdoc/>
        public override Dictionary<string, FieldList> EntityCacheFields
        {
            // A new dictionary is built on each read, so callers cannot change shared state. The
            // "Alarms" cache entries are loaded with these fields, the procedure's address among them.
            get
            {
                return new Dictionary<string, FieldList>
                {
                    { "Alarms", new FieldList("AlarmVideoMode", "EnableProcedure", "Procedure") },
                };
            }
        }

        #endregion

        #region Construction

        /// <summary>
        /// Default constructor
        /// </summary>
        public AlarmInstanceActionsWidgetBuilder(IContainer container)
            : base(container, 0)
        {
        }


        #endregion

        #region WidgetBuilderBase Methods

        /// <inheritdoc/>
        public override Task<IDrawerContext> CreateDrawerContextAsync(IWidgetViewContext context, IEntityCacheTask entityCache = null)
        {
            return null;
        }

        /// <inheritdoc/>
        public override IWidgetViewModel CreateViewModel(IWidgetViewContext context)
        {
            return InstanciateViewModel<AlarmInstanceActionsWidgetViewModel>(context);
        }
        /// <inheritdoc/>
        public override Task<bool> IsSupported(IWidgetViewContext context)
        {
            // The feature check runs first, so the managed items are not inspected at all when
            // alarms are disabled.
            bool isAlarmManagementEnabled = WorkspaceSecurityCenterClient.FeatureManager.IsEnabled(KnownFeatures.AlarmsId);
            if (!isAlarmManagementEnabled)
            {
                // Not supported by the appserver
                return Task.FromResult(false);
            }

            var items = context.ManagedItems;
            // Only the first managed item decides support; with no items FirstOrDefault yields
            // null, which matches neither type, so the widget is reported unsupported.
            var item = items.FirstOrDefault();
            // A List<IAlarmInstance> is accepted as well as a single instance, although
            // GetSupportedTypes names only IAlarmInstance; the test is on List, so arrays or other
            // IList implementations holding alarm instances do not match.
            bool isSupported = item is IAlarmInstance || item is List<IAlarmInstance>;

            return Task.FromResult(isSupported);
        }

        /// <inheritdoc/>
        public override Task<IList<Type>> GetSupportedTypes(IWidgetViewContext context)
        {
            // A fresh single-entry list is built on each call.
            var supportedTypes = new List<Type> { typeof(IAlarmInstance) };
            return Task.FromResult<IList<Type>>(supportedTypes);
        }

        #endregion
    }
}
