/*
 * Supplies the intrusion-area widget: it decides which selections it can show, which
 * intrusion-area fields the entity cache should track, and how to build its drawer context and
 * view model. CreateDrawerContextAsync builds the context and awaits its initialization before
 * handing it back.
 */
using DryIoc;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.IntrusionDetection.Components.Widgets.ViewModel;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Mobile.Windows.Controls.Widgets;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Workspace;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Workspace.Components.Widgets;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Lantedor.Mobile.IntrusionDetection.Components.Widgets
{
    public sealed class IntrusionAreaWidgetBuilder : WidgetBuilderBase
    {
        #region Public methods

        public override Guid UniqueId => new Guid("7EFBFBFE-17B2-4A30-BC4A-EF127170B7F7");

        public IntrusionAreaWidgetBuilder(IContainer container) : base(container, 0) { }

        /// <summary>
        /// Asks the entity cache to keep the alarm, arming and armed fields for IntrusionAreas
        /// entities; a new dictionary is built on each read.
        /// </summary>
        public override Dictionary<string, FieldList> EntityCacheFields =>
            new Dictionary<string, FieldList>
            {
                { "IntrusionAreas", new FieldList(new[] { "AlarmState", "ArmingState", "IsArmed" }) }
            };

        public override async Task<IDrawerContext> CreateDrawerContextAsync(IWidgetViewContext context, IEntityCacheTask entityCache = null)
        {
            // IfUnresolved.Throw makes this throw when the container has no camera extractor
            // service registered, instead of passing null on.
            var drawerContext = new IntrusionAreaDrawerContext(Workspace, WorkspaceSecurityCenterClient, Container.Resolve<ICameraExtractorService>(IfUnresolved.Throw),context);
            // The context is returned only after InitializeAsync completes, so callers get it
            // already initialized.
            await drawerContext.InitializeAsync(Workspace, context, entityCache);
            return drawerContext;

        }
        public override IWidgetViewModel CreateViewModel(IWidgetViewContext context) => InstanciateViewModel<IntrusionAreaWidgetViewModel>(context);



        public override async Task<bool> IsSupported(IWidgetViewContext context)
        {
            IList<object> entities = context.ManagedItems;
            // Only a single selected item can qualify; zero or several items fall through to
            // false.
            if (entities.Count == 1)
            {
                var entity = entities.First();
                switch (entity)
                {
                    case IIntrusionAreaEntity _:
                        return true;

                    // A direct intrusion-area entity matches the case above first; a map object is
                    // accepted only if the asynchronous check finds its type is IntrusionAreas.
                    case IEntityMapObject mapObject:
                        return await IsMapObjectOfTypeAsync(context, mapObject, "IntrusionAreas");
                }
            }
            return false;
        }

        public override Task<IList<Type>> GetSupportedTypes(IWidgetViewContext context)
        {
            var types = new List<Type>
            {
                typeof(IntrusionAreaEntity),
            };

            return Task.FromResult<IList<Type>>(types);
        }

        #endregion
    }
}
