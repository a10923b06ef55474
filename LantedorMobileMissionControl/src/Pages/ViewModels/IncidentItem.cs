using System;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.MissionControl.Enums;
using Lantedor.Mobile.MissionControl.Models;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Xamarin.Forms;

namespace Lantedor.Mobile.MissionControl.Pages.ViewModels
{
    /// <summary>
    /// IncidentItem
    /// </summary>
    public class IncidentItem : Bindable, IIncidentItem
    {
        /// <summary>
        /// These fields back properties that notify through SetProperty. ProcedureId,
        /// ProcedureRevision, ParentId and RecipientMode are auto-properties and do not notify.
        /// </summary>
        private Guid _id;
        private string _name;
        private string _displayId;
        private DateTime _triggerTime;
        private string _color;
        private Guid? _ownerId;
        private Guid _stateId;
        private ImageSource _incidentTypeIconSource;
        private string _ownerName;
        private string _stateName;
        private string _priorityName;
        private Entity _locationEntity;
        private bool _isSelected;
        private GeoCoordinate _geoCoordinate;
        private Guid? _currentStepId;

        /// <summary>
        /// Return the incident Id.
        /// </summary>
        public Guid Id
        {
            get => _id;
            private set => SetProperty(ref _id, value);
        }

        /// <summary>
        /// The incident name.
        /// </summary>
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        /// <summary>
        /// The incident Display Id.
        /// </summary>
        public string DisplayId
        {
            get => _displayId;
            private set => SetProperty(ref _displayId, value);
        }
        /// <summary>
        /// The incident TriggerTime.
        /// </summary>
        public DateTime TriggerTime
        {
            get => _triggerTime;
            private set => SetProperty(ref _triggerTime, value);
        }
        /// <summary>
        /// The incident color
        /// </summary>
        public string Color
        {
            get => _color;
            set => SetProperty(ref _color, value);
        }

        /// <summary>
        /// The incident owner's Id.
        /// </summary>
        public Guid? OwnerId
        {
            get => _ownerId;
            set => SetProperty(ref _ownerId, value);
        }

        /// <summary>
        /// The incident's state Id.
        /// </summary>
        public Guid StateId
        {
            get => _stateId;
            set => SetProperty(ref _stateId, value);
        }

        /// <summary>
        /// The incident's current step Id.
        /// </summary>
        public Guid? CurrentStepId
        {
            get => _currentStepId;
            set => SetProperty(ref _currentStepId, value);
        }

        /// <summary>
        /// The incident's Procedure Id.
        /// </summary>
        public Guid? ProcedureId { get; set; }

        /// <summary>
        /// Gets the Procedure revision.
        /// </summary>
        public int? ProcedureRevision { get; set; }

        /// <summary>
        /// Gets the incident's recipients mode.
        /// </summary>
        public RecipientsMode RecipientMode { get; }

        /// <summary>
        /// The incident type icon source.
        /// </summary>
        public ImageSource IncidentTypeIconSource
        {
            get => _incidentTypeIconSource;
            set => SetProperty(ref _incidentTypeIconSource, value);
        }
        /// <summary>
        /// The incident owner's name.
        /// </summary>
        public string OwnerName
        {
            get => _ownerName;
            set => SetProperty(ref _ownerName, value);
        }
        /// <summary>
        /// The incident's state name.
        /// </summary>
        public string StateName
        {
            get => _stateName;
            set => SetProperty(ref _stateName, value);
        }
        /// <summary>
        /// The incident's priority level name.
        /// </summary>
        public string PriorityName
        {
            get => _priorityName;
            set => SetProperty(ref _priorityName, value);
        }

        /// <summary>
        /// The incident's location entity.
        /// </summary>
        public Entity LocationEntity
        {
            get => _locationEntity;
            set => SetProperty(ref _locationEntity, value);
        }

        /// <summary>
        /// The option IsSelected.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        /// <summary>
        /// The incident's geo coordinates.
        /// </summary>
        public GeoCoordinate GeoCoordinate
        {
            get => _geoCoordinate;
            set => SetProperty(ref _geoCoordinate, value);
        }

        /// <summary>
        /// Triggered when the incident's procedure has changed.
        /// </summary>
        public event EventHandler ProcedureTypeChanged;

        /// <summary>
        /// Gets the parent incident id.
        /// </summary>
        public Guid? ParentId { get; set; }

        ///<summary>
        ///Constructor
        ///</summary>
        public IncidentItem(Incident incident)
        {
            // Only these values come from the incident. Owner, state, priority, icon, location
            // entity and selection keep their defaults until a caller sets them.
            Id = incident.Id;
            Name = incident.Name;
            DisplayId = incident.DisplayId;
            Color = incident.ArgbColor;
            // The value is read from the UTC field, so TriggerTime holds UTC time.
            TriggerTime = incident.TriggerTimeUtc;
            // A coordinate is built only when both latitude and longitude are present. A location
            // with only one of them gives null.
            GeoCoordinate = incident.Location?.Latitude != null && incident.Location?.Longitude != null
                ? new GeoCoordinate(incident.Location.Latitude.Value, incident.Location.Longitude.Value)
                : null; 
            // RecipientMode is get-only, so it stays fixed for the item's lifetime, and
            // UpdateProcedureOnTypeChanged leaves it unchanged.
            RecipientMode = incident.RecipientsMode;
            CurrentStepId = incident.CurrentStepId;
            ProcedureId = incident.ProcedureId;
            ProcedureRevision = incident.ProcedureRevision;
            ParentId = incident.ParentId;
        }

        /// <summary>
        /// Update the incident's procedure id and step id.
        /// </summary>
        /// <param name="incident"></param>
        public void UpdateProcedureOnTypeChanged(Incident incident)
        {
            // This writes the field rather than the property, so no change notification is raised
            // for CurrentStepId. Subscribers learn of the new step only through
            // ProcedureTypeChanged.
            _currentStepId = incident.CurrentStepId;

            ProcedureId = incident.ProcedureId;
            ProcedureRevision = incident.ProcedureRevision;

            // The event is raised after the step, procedure id and revision are all updated, so
            // handlers read the new values.
            ProcedureTypeChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
