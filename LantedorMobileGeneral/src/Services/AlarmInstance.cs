/*
 * Holds one alarm instance as a bindable object that the mobile UI reads through IAlarmInstance.
 * Three constructors feed one seventeen-argument constructor, which assigns every property and
 * sets both coordinates to zero. C# runs the chained constructor's body first, so the two wrapping
 * constructors then copy latitude and longitude from their source. One wraps an SDK REST alarm
 * instance and takes display names, attached entities and color from the caller. The other copies
 * an existing IAlarmInstance, optionally with a different color.
 */
using System;
using System.Collections.Generic;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Interface.Configuration;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client;
using Lantedor.Workspace.Services;

namespace Lantedor.Mobile.General.Services
{
    /// <summary>
    /// The alarm instance.
    /// </summary>
    public class AlarmInstance : Bindable, IAlarmInstance
    {
        /// <summary>
        /// Assigned only by the constructor that takes an SDK REST instance; it stays null when the
        /// object is built from an IAlarmInstance or from raw values.
        /// </summary>
        private Sdk.Rest.Client.Client.Interfaces.IAlarmInstance _wrappedAlarmInstance;

        public int InstanceId { get; set; }

        public Guid AlarmId { get; set; }

        /// <summary>
        /// Like SourceName, AcknowledgedByName and Color, this has no setter, so it can only be set
        /// in a constructor.
        /// </summary>
        public string AlarmName { get; }

        public int Priority { get; set; }

        public Guid SourceId { get; set; }

        public string SourceName { get; }

        public string State { get; set; }

        public DateTime TriggerTime { get; set; }

        public string TriggerEvent { get; set; }

        public DateTime AcknowledgedTime { get; set; }

        public Guid AcknowledgedBy { get; set; }

        public string AcknowledgedReason { get; set; }

        public string AcknowledgedByName { get; }

        public DateTime InvestigatedTime { get; set; }

        public Guid InvestigatedBy { get; set; }

        public string InvestigatedByName { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public List<Guid> AttachedEntities { get; set; }

        public string Color { get; }

        /// <summary>
        /// Maps SDK names onto this type: Guid becomes AlarmId, TriggerEntity becomes SourceId, and
        /// AckBy and AckTime become the acknowledgement fields. The SDK object does not supply
        /// names or color, so the caller must resolve and pass them.
        /// </summary>
        public AlarmInstance(Sdk.Rest.Client.Client.Interfaces.IAlarmInstance instance, string alarmName, string sourceName,
            string ackByName, string investigatedByName, List<Guid> attachedEntities, string color) : this(instance.InstanceID, instance.Guid, alarmName,
            instance.Priority, instance.TriggerEntity, sourceName, instance.State, instance.TriggerTime, instance.TriggerEvent, instance.AckBy, instance.AckTime, ackByName,
            instance.InvestigatedBy, instance.InvestigatedTime, investigatedByName, attachedEntities, color)
        {
            _wrappedAlarmInstance = instance;
            // Needed because the chained constructor sets both coordinates to zero; without these
            // lines, every instance built from REST data would sit at 0,0.
            Latitude = instance.Latitude;
            Longitude = instance.Longitude;
        }

        /// <summary>
        /// Copies another instance and keeps that instance's own color.
        /// </summary>
        public AlarmInstance(IAlarmInstance instance) : this(instance, instance.Color)
        {
        }

        /// <summary>
        /// Copies another instance but lets the caller choose the color.
        /// </summary>
        public AlarmInstance(IAlarmInstance instance, string color) : this(instance.InstanceId, instance.AlarmId, instance.AlarmName,
            instance.Priority, instance.SourceId, instance.SourceName, instance.State, instance.TriggerTime, instance.TriggerEvent, instance.AcknowledgedBy,
            instance.AcknowledgedTime, instance.AcknowledgedByName, instance.InvestigatedBy, instance.InvestigatedTime, instance.InvestigatedByName,
            instance.AttachedEntities,
            color)
        {
            Latitude = instance.Latitude;
            Longitude = instance.Longitude;
        }

        public AlarmInstance(int instanceId, Guid alarmId, string alarmName, int priority, Guid sourceId, string sourceName,
            string state, DateTime triggerTime, string triggerEvent, Guid acknowledgedBy, DateTime acknowledgedTime, string ackByName,
            Guid investigatedBy, DateTime investigatedTime, string investigatedByName, List<Guid> attachedEntities, string color)
        {
            InstanceId = instanceId;
            AlarmId = alarmId;
            AlarmName = alarmName;
            Priority = priority;
            SourceId = sourceId;
            SourceName = sourceName;
            State = state;
            TriggerTime = triggerTime;
            TriggerEvent = triggerEvent;
            AcknowledgedBy = acknowledgedBy;
            AcknowledgedByName = ackByName;
            AcknowledgedTime = acknowledgedTime;
            InvestigatedBy = investigatedBy;
            InvestigatedTime = investigatedTime;
            InvestigatedByName = investigatedByName;
            // Coordinates start at zero here. Only the two wrapping constructors fill in real
            // values, so a caller that uses this constructor directly gets 0,0.
            Longitude = Latitude = 0;
            // A null list becomes an empty one, so consumers can enumerate AttachedEntities
            // without checking for null.
            AttachedEntities = attachedEntities ?? new List<Guid>();
            Color = color;
        }
    }
}
