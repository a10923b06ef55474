using Lantedor.Enums;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Windows.Controls;

namespace Lantedor.Mobile.AutoVu.Pages.ViewModels
{
    /// <summary>
    /// Selectable view to display task with a checkbox
    /// </summary>
    public class SelectableView : Bindable
    {
        private string _icon;
        private bool _isSelected;
        private string _name;

        /// <summary>
        /// The entity type of the filter
        /// </summary>
        public string EntityType { get; }

        /// <summary>
        /// What the row stands for, when it is more than a type (a filter domain)
        /// </summary>
        public object Entity { get; set; }

        /// <summary>
        /// The icon
        /// </summary>
        public string Icon
        {
            get => _icon;
            set => SetProperty(ref _icon, value);
        }

        /// <summary>
        /// Gets the selected state
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        /// <summary>
        /// Gets the name
        /// </summary>
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        /// <summary>
        /// Gets the select item command
        /// </summary>
        public ActionCommand SelectItemCommand { get; }

        /// <summary>
        /// Filter entry select command
        /// </summary>
        public ActionCommand<SelectableView> FilterItemTapCommand { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">The name of the filter</param>
        /// <param name="icon">The icon of the filter</param>
        /// <param name="entityType">The task type</param>
        public SelectableView(string name, Icons icon, string entityType)
        {
            Name = name;
            EntityType = entityType;
            // The icon enum is resolved to its string form once, at construction; later changes go
            // through the Icon setter.
            Icon = icon.GetIcon();
            IsSelected = false;

            // Tapping an item only forwards this instance to FilterItemTapCommand, so the owner
            // decides what selection means for the list.
            SelectItemCommand = new ActionCommand(ExecuteSelectItemCommand);
        }

        private void ExecuteSelectItemCommand()
        {
            // FilterItemTapCommand has a public setter and is never assigned here, so the owner
            // must set it before the first tap, or this call throws.
            FilterItemTapCommand.Execute(this);
        }
    }
}
