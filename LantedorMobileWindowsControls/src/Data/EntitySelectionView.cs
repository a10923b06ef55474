/*
 * Row view model for one entity in a selection list; the select command toggles IsSelected, and
 * equality compares entity ids.
 */
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Windows.Controls.Helpers;
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Mobile.Windows.Controls.Data
{
    class EntitySelectionView : Bindable, IElementView
    {
        #region Properties

        public ActionCommand SelectItemCommand { get; set; }
        public string GroupName
        {
            get
            {
                // Rows are grouped under the friendly name of the entity's type.
                return EntityTypesHelper.GetFriendlyName(Entity.EntityType);
            }
        }
        /// <summary>
        /// Casts Element, which the constructor sets to the entity.
        /// </summary>
        public Entity Entity => (Entity)Element;
        
        private bool _isSelected;
        public bool IsSelected { get => _isSelected; set => SetProperty(ref _isSelected, value); }
        public object Element { get; set; }
        public bool IsMultiSelectable { get; set; }

        #endregion

        #region Constructor

        public EntitySelectionView(Entity entity, bool isSelected, bool isMultiSelectable = false)
        {
            Element = entity;
            IsSelected = isSelected;
            IsMultiSelectable = isMultiSelectable;
            SelectItemCommand = new ActionCommand(OnSelectItemCommandExecuted);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Two views are equal when both are entity selection views for the same entity id; a view
        /// of any other type is unequal.
        /// </summary>
        public bool Equals(IElementView elementView)
        {
            if (elementView is EntitySelectionView other)
            {
                return other.Entity.Id == Entity.Id;
            }

            return false;
        }
        private void OnSelectItemCommandExecuted()
        {
            // Each execution flips the selection, so a second tap deselects the row.
            IsSelected = !IsSelected;
        }
        #endregion
    }


}
