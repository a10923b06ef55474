/*
 * Base view model that wraps one entity for lists, plus event args that carry an item. Subclasses
 * override the capability flags and add typed accessors; all mutable state raises change
 * notification. Favorite state is read from user settings at construction and again only when
 * UpdateIsFavorite is called, so callers must call it after favorites change.
 */
using System;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Data
{
    public class EntityItemArgs : EventArgs
    {
        public EntityItem Item { get; set; }

        public EntityItemArgs(EntityItem item)
        {
            Item = item;
        }
    }

    public class EntityItem : Bindable, IEntityItem
    {
        #region Fields

        private Entity _entity;
        private bool _isFavorite;
        private bool _isMultiSelected;
        private bool _isSelected;
        private ImageSource _thumbnailImageSource;

        #endregion

        #region Overrides

        /// <summary>
        /// All three capabilities are off by default; subclasses opt in by overriding them.
        /// </summary>
        public virtual bool CanFavorite => false;

        public virtual bool SupportsActions => false;

        public virtual bool SupportsCameras => false;

        #endregion

        #region Public Properties

        public Entity Entity { get => _entity; set => SetProperty(ref _entity, value); }

        public bool IsFavorite { get => _isFavorite; set => SetProperty(ref _isFavorite, value); }

        public virtual bool IsSelectable => true;

        public bool IsMultiSelected { get => _isMultiSelected; set => SetProperty(ref _isMultiSelected, value); }

        public bool IsSelected { get => _isSelected; set => SetProperty(ref _isSelected, value); }

        public string Name => Entity?.Name;

        public ImageSource ThumbnailImageSource { get => _thumbnailImageSource; set => SetProperty(ref _thumbnailImageSource, value); }

        #endregion

        #region Constructor

        public EntityItem(Entity entity)
        {
            Entity = entity;
            // A null entity is never a favorite; otherwise the settings are looked up by entity
            // id.
            IsFavorite = entity != null && UserSettings.Instance.IsFavorite(entity.Id);
        }

        #endregion

        #region Public Methods
                
        public void UpdateIsFavorite()
        {
            // Applies the same rule as the constructor, re-reading settings for the current
            // Entity, which may have been replaced.
            IsFavorite = Entity != null && UserSettings.Instance.IsFavorite(Entity.Id);
        }

        public override string ToString()
        {
            // Returns null when no entity is set.
            return Name;
        }
        #endregion
    }
}
