using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Interfaces.Data;
using System;

namespace Lantedor.Mobile.Windows.Controls.Data
{
    public class ValueSelectionItem : Bindable, IValueSelection
    {
        private string _displayName;
        private bool _isSelected;
        private string _icon;

        /// <summary>
        /// Gets the select value command.
        /// </summary>
        /// <value>
        /// The select value command.
        /// </value>
        public ActionCommand SelectValueCommand { get; }

        /// <summary>
        /// Gets or sets the can execute select delegate.
        /// </summary>
        /// <value>
        /// The can execute select delegate.
        /// </value>
        public Func<IValueSelection, bool> CanExecuteSelectDelegate { get; set; }

        /// <summary>
        /// Gets or sets the on selected.
        /// </summary>
        /// <value>
        /// The on selected.
        /// </value>
        public Action OnSelected { get; set; }

        /// <summary>
        /// Gets or sets the on will be selected.
        /// </summary>
        /// <value>
        /// The on will be selected.
        /// </value>
        public Action<IValueSelection> OnWillBeSelected { get; set; }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        public string DisplayName
        {
            get => _displayName;
            set => SetProperty(ref _displayName, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        /// <summary>
        /// Gets or sets the icon.
        /// </summary>
        /// <value>
        /// The icon.
        /// </value>
        public string Icon
        {
            get => _icon;
            set => SetProperty(ref _icon, value);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueSelectionItem"/> class.
        /// </summary>
        /// <param name="displayName">The display name.</param>
        /// <param name="isChecked">if set to <c>true</c> [is checked].</param>
        public ValueSelectionItem(string displayName, bool isChecked)
        {
            DisplayName = displayName;
            IsSelected = isChecked;

            SelectValueCommand = new ActionCommand(ExecuteSelectValueCommand);
        }

        /// <summary>
        /// Copies values only; the delegates and callbacks of the source are not carried over.
        /// </summary>
        public ValueSelectionItem(IValueSelection valueSelectionItem)
        {
            DisplayName = valueSelectionItem.DisplayName;
            IsSelected = valueSelectionItem.IsSelected;
            Icon = valueSelectionItem.Icon;

            SelectValueCommand = new ActionCommand(ExecuteSelectValueCommand);
        }

        /// <summary>
        /// Executes the select value command.
        /// </summary>
        private void ExecuteSelectValueCommand()
        {
            // With no delegate set, selection is always allowed.
            if (CanExecuteSelectDelegate?.Invoke(this) ?? true)
            {
                // Called before the toggle, so the handler still sees the old IsSelected value.
                OnWillBeSelected?.Invoke(this);
                // Toggles instead of setting true, so executing on a selected item deselects it.
                IsSelected = !IsSelected;
                OnSelected?.Invoke();
            }
        }
    }
}
