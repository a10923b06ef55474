namespace Lantedor.Mobile.MissionControl.Pages.ViewModels
{
    using System;

    using Lantedor.Mobile.Core.Mvvm;

    /// <summary>
    /// A holder that keeps track if a step option is selected or not.
    /// </summary>
    public class ProcedureStepOptionItem : Bindable
    {
        /// <summary>
        /// Backing field for IsSelected; it changes only through SetProperty, so bound views are
        /// notified of each change.
        /// </summary>
        private bool _isSelected;
        /// <summary>
        /// Backing field for IsLast; the list code sets it so the last row in the item source can
        /// be shown differently.
        /// </summary>
        private bool _isLast;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcedureStepOptionItem"/> class.
        /// </summary>
        /// <param name="id"> The id of the selected procedure step option. </param>
        /// <param name="name"> The name of the selected procedure step option. </param>
        public ProcedureStepOptionItem(Guid id, string name)
        {
            // Id and Name are fixed at construction; only the selection and last-row flags change
            // afterwards.
            Id = id;
            Name = name;
        }

        /// <summary>
        /// Gets the id of the selected procedure step option.
        /// </summary>
        public Guid Id { get; }

        /// <summary>
        /// Gets the name of the selected procedure step option.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets or sets the value indicating whether if the procedure step option is selected or not.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            // SetProperty stores the value and raises the change notification the bound view needs
            // to redraw the selection.
            set => SetProperty(ref _isSelected, value);
        }

        /// <summary>
        /// Gets or sets the value indicating whether if the procedure step option is last in the list item source or not.
        /// </summary>
        public bool IsLast
        {
            get => _isLast;
            // Raises a change notification like IsSelected, so moving the last row updates the old
            // and the new last item.
            set => SetProperty(ref _isLast, value);
        }
    }
}
