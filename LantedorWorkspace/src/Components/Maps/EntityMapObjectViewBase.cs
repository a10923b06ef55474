using System;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Xamarin.Forms;

namespace Lantedor.Workspace.Components.Maps
{
    /// <summary>
    /// A view of a map object that stands for an entity. It starts with the icon and colour the
    /// map service gives for the object's type, and takes the entity's name once the entity is
    /// prefetched.
    /// </summary>
    public abstract class EntityMapObjectViewBase<T> : MapObjectViewBase<T>, IEntityMapObjectView where T : IEntityMapObject
    {
        protected EntityMapObjectViewBase(IMapService mapService, T mapObject) : base(mapObject)
        {
            MapService = mapService;
            if (mapObject == null)
                return;

            Name = mapObject.Name;
            if (mapService != null)
            {
                Icon = mapService.GetIcon(mapObject.Type, out var tintColor);
                TintColor = tintColor;
            }

            mapObject.Prefetched += (sender, args) => OnEntityMapObjectPrefetched();
            if (mapObject.IsPrefetched)
                OnEntityMapObjectPrefetched();
        }

        protected IMapService MapService { get; }

        public Guid EntityId => MapObject?.EntityId ?? Guid.Empty;

        public Entity Entity => MapObject?.Entity;

        /// <summary>
        /// Asks the map service for the entity; the view updates when it arrives.
        /// </summary>
        public Task PrefetchEntity()
        {
            return MapObject?.PrefetchEntityAsync(MapService) ?? Task.CompletedTask;
        }

        protected virtual void OnEntityMapObjectPrefetched()
        {
            if (Entity != null && !string.IsNullOrEmpty(Entity.Name))
                Name = Entity.Name;

            OnUpdated();
        }
    }
}
