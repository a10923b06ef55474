/*
 * Read-only view of one triggered alarm: identifiers, priority, source, state, trigger,
 * acknowledgement and investigation details, attached entity ids, and a color string.
 */
using System;
using System.Collections.Generic;

namespace Lantedor.Mobile.Interfaces.Services
{
    public interface IAlarmInstance
    {
        int InstanceId { get; }
        Guid AlarmId { get; }
        string AlarmName { get; }
        int Priority { get; }
        Guid SourceId { get; }
        string SourceName { get; }
        string State { get; }
        DateTime TriggerTime { get; }
        string TriggerEvent { get; }
        /// <summary>
        /// DateTime and Guid are non-nullable here, so "not yet acknowledged" cannot be expressed
        /// as null.
        /// </summary>
        DateTime AcknowledgedTime { get; }
        Guid AcknowledgedBy { get; }
        string AcknowledgedByName { get; }
        string AcknowledgedReason { get; }
        DateTime InvestigatedTime { get; }
        Guid InvestigatedBy { get; }
        string InvestigatedByName { get; }
        List<Guid> AttachedEntities { get; }
        /// <summary>
        /// Latitude and Longitude are the only settable members.
        /// </summary>
        double Latitude { get; set; }
        double Longitude { get; set; }

        string Color { get; }
    }
}
