/*
 * Decides whether a selection can be shown in one video widget that mixes cameras, tile layouts,
 * sequences and video widget data, and builds the composite drawer context and video view model
 * for it. IsSupported and GetSupportedTypes both stop early when the mobile video feature is off.
 * Otherwise they group the managed items by runtime type and test only the first item of each
 * group against the same three entity type names. Map objects are checked twice: once by their
 * attached entity and once by the entity fetched from the widget context's cache.
 * CreateDrawerContextAsync hands the widget context and optional entity cache to a
 * CompositeDrawerContext and initializes it before returning it.
 */
namespace Lantedor.Mobile.Video.Components.Widgets
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using DryIoc;
    using Lantedor.Mobile.Core;
    using Lantedor.Mobile.Interface.Configuration;
    using Lantedor.Mobile.Interfaces.Data;
    using Lantedor.Mobile.Interfaces.Services;
    using Lantedor.Mobile.Video.Components.Widgets.ViewModels;
    using Lantedor.Mobile.Windows.Controls.Widgets;
    using Lantedor.Sdk.Rest.Client.Client.Interfaces;
    using Lantedor.Sdk.Rest.Client.Client.Model;
    using Lantedor.Workspace;
    using Lantedor.Workspace.Components.Maps;
    using Lantedor.Workspace.Components.Widgets;
    using Xamarin.Forms;
    using Device = Xamarin.Forms.Device;

    public sealed class CompositeWidgetBuilder : WidgetBuilderBase, IMultipleItemsWidgetBuilder
    {
        #region Construction

        /// <summary>
        /// Workspace, WorkspaceSecurityCenterClient, Container and InstanciateViewModel used below
        /// are inherited from WidgetBuilderBase.
        /// </summary>
        public CompositeWidgetBuilder(IContainer container) : base(container, 0)
        {
        }

        #endregion Construction

        #region IWidgetBuilder

        /// <summary>
        /// The context is initialized before it is returned, but the boolean from InitializeAsync
        /// is not checked, so a context that found nothing is still handed back.
        /// </summary>
        public override async Task<IDrawerContext> CreateDrawerContextAsync(IWidgetViewContext context, IEntityCacheTask entityCache = null)
        {
            CompositeDrawerContext drawerContext = new CompositeDrawerContext(this.Workspace, this.WorkspaceSecurityCenterClient, context);
            await drawerContext.InitializeAsync(Workspace, context, entityCache);

            return drawerContext;
        }

        public override IWidgetViewModel CreateViewModel(IWidgetViewContext context)
            => InstanciateViewModel<VideoWidgetViewModel>(context);

        public override async Task<bool> IsSupported(IWidgetViewContext context)
        {
            if (!WorkspaceSecurityCenterClient.FeatureManager.IsEnabled(KnownFeatures.MobileVideoId)) return false;
            // Grouping by runtime type means only the first item of each type is inspected; e.g.
            // three CameraEntity items and one map object form two groups and get two checks.
            IEnumerable<IGrouping<Type, object>> typeGroups =  context.ManagedItems.GroupBy(item => item.GetType());
            bool anyAccepted = false;
            foreach (IGrouping<Type, object> group in typeGroups)
            {
                object entity = group.FirstOrDefault();
                if (entity == null) continue;
                // Items that match no case neither accept nor reject, so a selection made only of
                // such items returns false. The Entity case comes first, so an object that is also
                // a map object is judged by its EntityType alone.
                switch (entity)
                {
                    case Entity e:
                        if (e.EntityType != "Cameras" &&
                            e.EntityType != "TileLayouts" &&
                            e.EntityType != "Sequences") return false;
                        anyAccepted = true;
                        continue;

                    // A map object is rejected when its attached entity is missing or of another
                    // type, and again when the cached entity is of another type; a null from the
                    // cache does not reject it.
                    case IEntityMapObject mapObject:
                        if (mapObject.Entity is null ||
                            (mapObject.Entity.EntityType != "Cameras" &&
                            mapObject.Entity.EntityType != "TileLayouts" &&
                            mapObject.Entity.EntityType != "Sequences")) return false;
                        try
                        {
                            Entity mapObjectEntity = await context.EntityCache.GetEntityAsync<Entity>(mapObject.EntityId, true);
                            if (mapObjectEntity != null
                                && mapObjectEntity.EntityType != "Cameras"
                                && mapObjectEntity.EntityType != "TileLayouts"
                                && mapObjectEntity.EntityType != "Sequences") return false;
                        }
                        catch (Exception ex)
                        {
                            // A failed cache lookup is only traced, and the map object still
                            // counts as accepted.
                            Application.Current.Trace("Debug", $"Error while retrieving camera {mapObject.EntityId}", ex, this);
                        }

                        anyAccepted = true;
                        continue;

                    case VideoWidgetData widgetData:
                        anyAccepted = true;
                        continue;
                }
            }

            // Reaching this point means no inspected item was rejected; one at least must have been
            // accepted, so a selection of other items is left to their own builders.
            return anyAccepted;
        }

        public override async Task<IList<Type>> GetSupportedTypes(IWidgetViewContext context)
        {
            List<Type> result = new List<Type>();
            // Returns null rather than an empty list when the feature is off; an empty list means
            // the feature is on but no item matched.
            if (!WorkspaceSecurityCenterClient.FeatureManager.IsEnabled(KnownFeatures.MobileVideoId)) return null;

            IEnumerable<IGrouping<Type, object>> typeGroups = context.ManagedItems.GroupBy(item => item.GetType());
            foreach (IGrouping<Type, object> group in typeGroups)
            {
                object entity = group.FirstOrDefault();
                if (entity == null) continue;
                switch (entity)
                {
                    case Entity e:
                        if (e.EntityType == "Cameras" ||
                            e.EntityType == "TileLayouts" ||
                            e.EntityType == "Sequences") result.Add(entity.GetType());
                        continue;

                    // For a map object the type can be added by the attached-entity check and
                    // again by the cache check, so it may appear twice; a null from the cache also
                    // adds it.
                    case IEntityMapObject mapObject:
                        if (mapObject.Entity != null && (mapObject.Entity.EntityType == "Cameras" ||
                                                         mapObject.Entity.EntityType == "TileLayouts" ||
                                                         mapObject.Entity.EntityType == "Sequences"))
                            result.Add(entity.GetType());
                        try
                        {
                            Entity mapObjectEntity = await context.EntityCache.GetEntityAsync<Entity>(mapObject.EntityId, true);
                            if (mapObjectEntity == null || mapObjectEntity.EntityType == "Cameras" ||
                                mapObjectEntity.EntityType == "TileLayouts" ||
                                mapObjectEntity.EntityType == "Sequences")
                                result.Add(entity.GetType());
                        }
                        catch (Exception ex)
                        {
                            // A failed cache read is traced, and the item keeps whatever the first
                            // check added.
                            Application.Current.Trace("Debug", $"Error while retrieving camera {mapObject.EntityId}", ex, this);
                        }

                        continue;

                    case VideoWidgetData widgetData:
                        result.Add(entity.GetType());
                        continue;
                }
            }
            return result;
        }

        #endregion IWidgetBuilder

        #region IMultipleItemsWidgetBuilder

        /// <summary>
        /// A new list is built on every read, so a caller that changes it does not affect later
        /// reads.
        /// </summary>
        public List<Type> ManagedMultipleItemsTypes => new List<Type>
        {
            typeof(CameraEntity),
            typeof(VideoWidgetData),
            typeof(TileLayoutEntity),
            typeof(SequenceEntity)
        };

        #endregion IMultipleItemsWidgetBuilder

        public override Guid UniqueId => WidgetBuildersId.Composite;
    }
}
