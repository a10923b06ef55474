using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Interfaces.Data;
using System;
using Lantedor.Resources;

namespace Lantedor.Mobile.Maps.Data
{
    /// <summary>
    /// IElementView Implementation of a Incident
    /// </summary>
    internal class IncidentSelectionView : Bindable, IElementView, IEquatable<IElementView>
    {
        /// <summary>
        /// Only this field backs IsSelected; the incident itself carries no selection state, so
        /// selection lives per view instance.
        /// </summary>
        private bool _isSelected;
        /// <summary>
        /// Gets or sets the select item command.
        /// </summary>
        public ActionCommand SelectItemCommand { get; set; }

        /// <summary>
        /// Gets the name of the group.
        /// </summary>
        public string GroupName => ResourcesProvider.GetString("STE_LABEL_INCIDENTS");

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        public bool IsSelected { get => _isSelected; set => SetProperty(ref _isSelected, value); }

        /// <summary>
        /// Gets or sets the element.
        /// </summary>
        public object Element { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the element is Multi selectable.
        /// </summary>
        public bool IsMultiSelectable { get; set; } = false;

        /// <summary>
        /// Gets or sets the Incident.
        /// </summary>
        public IIncidentItem Incident { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="IncidentSelectionView"/> class.
        /// </summary>
        /// <param name="incident">The incident to create the object from.</param>
        /// <param name="isSelected">A value indicating whether the incident is selected by default. Should be false by default.</param>
        public IncidentSelectionView(IIncidentItem incident, bool isSelected)
        {
            // Element and Incident point at the same object, and Equals casts Element back to
            // IIncidentItem, so Element must stay an incident.
            Incident = incident;
            Element = Incident;
            IsSelected = isSelected;
            // Incidents are picked one at a time, so the view always reports single selection
            // whatever the caller sets on the initializer.
            IsMultiSelectable = false;
            SelectItemCommand = new ActionCommand(OnSelectItemCommandExecuted);
        }

        /// <summary>
        /// Called, when the select item command is executed.
        /// </summary>
        private void OnSelectItemCommandExecuted()
        {
            // The command toggles rather than sets, so a second tap on the same row clears the
            // selection.
            IsSelected = !IsSelected;
        }

        /// <inheritdoc />
        public bool Equals(IElementView elementView)
        {
            // Two views are equal when their incidents share an Id, even if they are different
            // incident objects.
            return elementView is IncidentSelectionView selectionView &&
                ((IIncidentItem)selectionView.Element).Id == ((IIncidentItem)Element).Id;
        }
    }
}
