using System;
using System.ComponentModel;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Resources;

namespace Lantedor.Mobile.Maps.Data
{
    /// <summary>
    /// Wraps a MapPresetItem for the selection list and forwards its state, so changes made on
    /// either side appear on both.
    /// </summary>
    internal class MapPresetSelectionView : Bindable, IElementView, IEquatable<IElementView>
    {
        /// <summary>
        /// Gets or sets the select item command.
        /// </summary>
        public ActionCommand SelectItemCommand { get; set; }

        /// <summary>
        /// Gets or sets the update favorite command.
        /// </summary>
        public ActionCommand UpdateFavoriteCommand { get; set; }

        /// <summary>
        /// Gets or sets the update favorites action.
        /// </summary>
        public Action<MapPresetItem> UpdateFavoritesAction { get; set; }
        
        /// <summary>
        /// Gets the name of the group.
        /// </summary>
        public string GroupName => IsFavorite ? ResourcesProvider.GetString("STR_FAVORITES") : ResourcesProvider.GetString("STR_LABEL_PRESETS");

        /// <summary>
        /// Gets or sets the element.
        /// </summary>
        public object Element { get; set; }

        /// <summary>
        /// Every forwarding property casts Element, so Element must hold a MapPresetItem or these
        /// members throw.
        /// </summary>
        private MapPresetItem MapPreset => (MapPresetItem)Element;

        /// <summary>
        /// Gets or sets the name of the preset item.
        /// </summary>
        public string Name { get => MapPreset.Name; set => MapPreset.Name = value; }

        /// <summary>
        /// Gets or sets a value indicating whether this map preset item is a favorite.
        /// </summary>
        public bool IsFavorite { get => MapPreset.IsFavorite; set => MapPreset.IsFavorite = value; }

        /// <summary>
        /// Gets or sets a value indicating whether this map preset item is the deafult view.
        /// </summary>
        public bool IsDefaultView { get => MapPreset.IsDefaultView; set => MapPreset.IsDefaultView = value; }

        /// <summary>
        /// Gets or sets a value indicating whether this map preset item is selected.
        /// </summary>
        public bool IsSelected { get => MapPreset.IsSelected; set => MapPreset.IsSelected = value; }

        /// <summary>
        /// Gets or sets a value indicating whether the element is Multi selectable.
        /// </summary>
        public bool IsMultiSelectable { get; set; } = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="MapPresetSelectionView" /> class.
        /// </summary>
        /// <param name="mapPresetItem">The map preset item.</param>
        public MapPresetSelectionView(MapPresetItem mapPresetItem)
        {
            Element = mapPresetItem;
            SelectItemCommand = new ActionCommand(OnSelectItemCommandExecuted);
            UpdateFavoriteCommand = new ActionCommand(OnUpdateFavoriteCommandExecuted);
            // The view subscribes to the item and never unsubscribes, so the item keeps the view
            // alive for as long as it lives.
            MapPreset.PropertyChanged += OnMapPresetPropertychanged;
        }

        /// <summary>
        /// Called when a map preset property has been changed.
        /// </summary>
        private void OnMapPresetPropertychanged(object sender, PropertyChangedEventArgs e)
        {
            // GroupName is derived from IsFavorite, so a favourite change also moves the row
            // between the favourites and presets groups.
            if (e.PropertyName == nameof(IsFavorite))
            {
                RaisePropertyChanged(nameof(GroupName));
            }
            // The item's property names match this view's forwarding properties, so the name is
            // relayed as is.
            RaisePropertyChanged(e.PropertyName);
        }

        /// <summary>
        /// Called when update favorite command is executed.
        /// </summary>
        private void OnUpdateFavoriteCommandExecuted()
        {
            // Only the supplied callback persists the favourite; without one the command does
            // nothing.
            UpdateFavoritesAction?.Invoke(MapPreset);
        }

        /// <summary>
        /// Called when select item command is executed.
        /// </summary>
        private void OnSelectItemCommandExecuted()
        {
            IsSelected = !IsSelected;
        }

        /// <inheritdoc />
        public bool Equals(IElementView elementView)
        {
            if (elementView is MapPresetSelectionView selectionView)
            {
                // Views compare by preset name only, in line with MapPresetItem equality.
                return selectionView.Name == Name;
            }
            return false;
        }
    }
}
