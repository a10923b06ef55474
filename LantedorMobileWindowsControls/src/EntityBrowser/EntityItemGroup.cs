/*
 * Holds a named, observable collection of entity items that is itself a list row. Setting its
 * selection or multi-selection flag pushes the same value onto every contained item. The group
 * reports itself as not selectable.
 */
using Lantedor.Mobile.Interfaces.Data;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms.Internals;

namespace Lantedor.Mobile.Windows.Controls.EntityBrowser
{
    public class EntityItemGroup : ObservableCollection<IEntityItem>, IListBaseItem
    {
        private bool _isMultiSelected;
        private bool _isSelected;

        public string Name { get; }
        public string ShortName { get; }

        public bool IsMultiSelected
        {
            get => _isMultiSelected;
            set
            {
                foreach (IEntityItem item in Items)
                {
                    ((IListBaseItem)item).IsMultiSelected = value;
                }
                // The group's own flag is stored only after every child has been set; the getter
                // returns this stored value, not a state read from the children.
                _isMultiSelected = value;
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                foreach (IEntityItem item in Items)
                {
                    ((IListBaseItem)item).IsSelected = value;
                }
                _isSelected = value;
            }
        }

        public bool IsSelectable => false;

        public EntityItemGroup(string name, string shortName, IEnumerable<IEntityItem> items = null)
        {
            Name = name;
            ShortName = shortName;
            if (items is null)
                return;
            // A null sequence leaves the group empty; otherwise items are added in order through
            // Add.
            items.ForEach<IEntityItem>(Add);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
