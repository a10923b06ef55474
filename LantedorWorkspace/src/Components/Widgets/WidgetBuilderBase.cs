using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DryIoc;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Workspace.Components.Maps;

namespace Lantedor.Workspace.Components.Widgets
{
    /// <summary>
    /// A widget builder with the container, the workspace and the client at hand.
    /// </summary>
    public abstract class WidgetBuilderBase : IWidgetBuilder
    {
        protected WidgetBuilderBase(IContainer container, int priority = 0)
        {
            Container = container;
            Priority = priority;
            Workspace = container.Resolve<IWorkspace>(IfUnresolved.ReturnDefault);
            WorkspaceSecurityCenterClient = container.Resolve<IWorkspaceSecurityCenterClient>(IfUnresolved.ReturnDefault);
        }

        protected IContainer Container { get; }

        protected IWorkspace Workspace { get; }

        protected IWorkspaceSecurityCenterClient WorkspaceSecurityCenterClient { get; }

        public abstract Guid UniqueId { get; }

        public int Priority { get; }

        public virtual Dictionary<string, FieldList> EntityCacheFields => new Dictionary<string, FieldList>();

        public abstract Task<bool> IsSupported(IWidgetViewContext context);

        public abstract Task<IList<Type>> GetSupportedTypes(IWidgetViewContext context);

        public abstract IWidgetViewModel CreateViewModel(IWidgetViewContext context);

        public abstract Task<IDrawerContext> CreateDrawerContextAsync(IWidgetViewContext context, IEntityCacheTask entityCache = null);

        /// <summary>
        /// Makes the view model through the container, so its dependencies are given, and hands it
        /// the context it shows, with the context's entity cache.
        /// </summary>
        protected T InstanciateViewModel<T>(IWidgetViewContext context) where T : IWidgetViewModel
        {
            var viewModel = Container.Resolve<T>();
            viewModel.Context = context;
            return viewModel;
        }

        /// <summary>
        /// Whether the entity the map object stands for is of the given entity type
        /// (e.g. "Alarms").
        /// </summary>
        protected async Task<bool> IsMapObjectOfTypeAsync(IWidgetViewContext context, IEntityMapObject mapObject, string entityType)
        {
            var mapObjectEntityType = await GetMapObjectTypeAsync(context, mapObject);
            return mapObjectEntityType != null && string.Equals(mapObjectEntityType, entityType, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The entity type of the entity the map object stands for, or null when it is not known.
        /// An entity's object is read through the context's cache, with the fields the builders ask
        /// for, and handed that entity, so a builder then reads those fields on it (a device's type).
        /// </summary>
        protected async Task<string> GetMapObjectTypeAsync(IWidgetViewContext context, IEntityMapObject mapObject)
        {
            var entity = mapObject.Entity as IEntity;
            if ((entity == null || mapObject is EntityMapObject) && context?.EntityCache != null)
                entity = await context.EntityCache.GetEntityAsync<IEntity>(mapObject.EntityId) ?? entity;
            if (entity is Entity loaded && mapObject is EntityMapObject)
                mapObject.SetEntity(loaded);

            return entity?.EntityType;
        }
    }
}
