using System.Collections.Generic;
using Lantedor.Mobile.Interfaces.Data;
using Prism.Mvvm;

namespace Lantedor.Mobile.Windows.Controls.Data
{
    /// <summary>
    /// A row of the tree view; with sub-items it is a group that can be opened.
    /// </summary>
    public class TreeViewItem : BindableBase, ITreeViewItem
    {
        private bool _isSelected;
        private bool _isPartialSelected;
        private bool _isMultiSelected;

        public string Name { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        public bool IsPartialSelected
        {
            get => _isPartialSelected;
            set => SetProperty(ref _isPartialSelected, value);
        }

        public bool IsMultiSelected
        {
            get => _isMultiSelected;
            set => SetProperty(ref _isMultiSelected, value);
        }

        public bool IsSelectable { get; set; } = true;

        public List<ITreeViewItem> SubItems { get; set; } = new List<ITreeViewItem>();

        public ITreeViewItem Parent { get; set; }
    }

    /// <summary>
    /// A named group header of the tree view's list.
    /// </summary>
    public class HeaderItemGroup : List<ITreeViewItem>
    {
        public string Name { get; set; }
    }
}
