using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Interfaces.Data;

namespace Lantedor.Mobile.Windows.Controls.Services.ViewModels
{
    /// <summary>
    /// The rows of the element selection page that share a group name, under one header whose
    /// check box selects or clears every row of the group that can be multi-selected.
    /// </summary>
    public class ElementList : ObservableCollection<IElementView>
    {
        public ElementList(string groupName, IEnumerable<IElementView> elements) : base(elements)
        {
            GroupName = groupName;
            SelectAllCommand = new ActionCommand(() => SelectAll = !SelectAll);
        }

        public string GroupName { get; }

        public ActionCommand SelectAllCommand { get; }

        public bool ShowSelectAll => MultiSelectable.Any();

        public bool SelectAll
        {
            get => ShowSelectAll && MultiSelectable.All(x => x.IsSelected);
            set
            {
                if (value == SelectAll)
                    return;
                foreach (var element in MultiSelectable.ToList())
                    element.IsSelected = value;
            }
        }

        /// <summary>
        /// Some of the group's rows are selected, not all.
        /// </summary>
        public bool IsSelectPartial => MultiSelectable.Any(x => x.IsSelected) && !SelectAll;

        private IEnumerable<IElementView> MultiSelectable => this.Where(x => x.IsMultiSelectable);

        /// <summary>
        /// Called when the selection of a row changed.
        /// </summary>
        public void RefreshSelection()
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(SelectAll)));
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsSelectPartial)));
        }
    }
}
