/*
 * Holds the state shared by map object views and raises Updated whenever a view is to be drawn
 * again. Setting OverridenTintColor and calling RequestUpdate both go through OnUpdated, which
 * derived views call after they change their look.
 */
using System;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Xamarin.Forms;

namespace Lantedor.Workspace.Components.Maps
{
    /// <summary>
    /// A view of a map object of type <typeparamref name="T"/>.
    /// </summary>
    public abstract class MapObjectViewBase<T> : IMapObjectView where T : IMapObject
    {
        private Color? _overridenTintColor;

        protected MapObjectViewBase(T mapObject)
        {
            MapObject = mapObject;
        }

        public T MapObject { get; }

        /// <summary>
        /// This explicit member hands the typed object out as a plain IMapObject through the
        /// interface.
        /// </summary>
        IMapObject IMapObjectView.MapObject => MapObject;

        public string Name { get; protected set; }

        public string Description { get; protected set; }

        public BufferedImage Icon { get; set; }

        public Color TintColor { get; protected set; } = Color.Default;

        public Color? OverridenTintColor
        {
            get => _overridenTintColor;
            // Every set raises Updated, even when the value is unchanged, and setting null removes
            // the override.
            set
            {
                _overridenTintColor = value;
                OnUpdated();
            }
        }

        public event EventHandler Updated;

        public void RequestUpdate() => OnUpdated();

        protected virtual void OnUpdated()
        {
            Updated?.Invoke(this, EventArgs.Empty);
        }
    }
}
