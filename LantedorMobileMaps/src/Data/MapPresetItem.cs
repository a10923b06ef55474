using System;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Maps.Interfaces;

namespace Lantedor.Mobile.Maps.Data
{
    /// <summary>
    /// One selectable saved view of a map, described by its bounds and tied to the map it belongs
    /// to.
    /// </summary>
    public class MapPresetItem : Bindable, IMapPresetItem, IEquatable<MapPresetItem>
    {
        /// <summary>
        /// Gets the map identifier.
        /// </summary>
        public Guid MapId { get; }

        private string _name;

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get => _name; set => SetProperty(ref _name, value); }

        private bool _isSelected;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        public bool IsSelected { get => _isSelected; set => SetProperty(ref _isSelected, value); }

        private bool _isMultiSelected;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is multi selected.
        /// </summary>
        public bool IsMultiSelected { get => _isMultiSelected; set => SetProperty(ref _isMultiSelected, value); }

        private bool _isFavorite;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is favorite.
        /// </summary>
        public bool IsFavorite { get => _isFavorite; set => SetProperty(ref _isFavorite, value); }

        /// <summary>
        /// Gets a value indicating whether this instance is selectable.
        /// </summary>
        public bool IsSelectable => true;

        /// <summary>
        /// Gets the geo bounds.
        /// </summary>
        public IBounds GeoBounds { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is default view.
        /// </summary>
        public bool IsDefaultView { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MapPresetItem" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="geoBounds">The geo bounds.</param>
        /// <param name="mapId">The map identifier.</param>
        /// <param name="isFavorite">The map preset is a favorite.</param>
        /// <param name="isDefaultView">if set to <c>true</c> [is default view].</param>
        public MapPresetItem(string name, IBounds geoBounds, Guid mapId, bool isFavorite, bool isDefaultView = false)
        {
            // Setting Name through the property raises change notifications before any listener
            // can attach; GeoBounds and MapId are fixed after construction.
            Name = name;
            GeoBounds = geoBounds;
            IsDefaultView = isDefaultView;
            IsFavorite = isFavorite;
            MapId = mapId;
        }

        /// <summary>
        /// Presets compare by Name alone; MapId, bounds and flags are ignored, so two maps with a
        /// preset of the same name compare equal.
        /// </summary>
        public bool Equals(MapPresetItem other)
        {
            // A null argument throws here instead of returning false.
            return other.Name == Name;
        }
    }
}
