using System;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// IAlarmReport
    /// </summary>
    public interface IAlarmReport : IBaseReport
    {
        /// <summary>
        /// Gets the ack by.
        /// </summary>
        List<Guid> AckBy
        {
            get;
        }

        /// <summary>
        /// Gets the acknowledge reasons.
        /// </summary>
        List<string> AcknowledgeReasons
        {
            get;
        }

        /// <summary>
        /// Gets or sets the acknowledge time end.
        /// </summary>
        DateTime? AcknowledgeTimeEnd
        {
            // The time bounds are nullable, so null leaves that side of the range open.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the acknowledge time start.
        /// </summary>
        DateTime? AcknowledgeTimeStart
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the alarms.
        /// </summary>
        List<Guid> Alarms
        {
            get;
        }

        /// <summary>
        /// Gets or sets the dynamic context.
        /// </summary>
        string DynamicContext
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the dynamic context search mode.
        /// </summary>
        string DynamicContextSearchMode
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the external instance identifier.
        /// </summary>
        int? ExternalInstanceID
        {
            // ExternalInstanceID and InstanceId are nullable single-value filters, while most
            // other filters are lists.
            get;
            set;
        }

        /// <summary>
        /// Gets the ignored instance ids.
        /// </summary>
        List<int> IgnoredInstanceIDs
        {
            // IgnoredInstanceIDs is get-only; callers add entries to it in place.
            get;
        }

        /// <summary>
        /// Gets or sets the instance identifier.
        /// </summary>
        int? InstanceId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the investigated by.
        /// </summary>
        List<Guid> InvestigatedBy
        {
            get;
        }

        /// <summary>
        /// Gets or sets the investigated time end.
        /// </summary>
        DateTime? InvestigatedTimeEnd
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the investigated time start.
        /// </summary>
        DateTime? InvestigatedTimeStart
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the priority maximum.
        /// </summary>
        int? PriorityMax
        {
            // PriorityMin and PriorityMax are independent; nothing here enforces that the minimum
            // is at most the maximum.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the priority minimum.
        /// </summary>
        int? PriorityMin
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the states.
        /// </summary>
        List<string> States
        {
            get;
        }

        /// <summary>
        /// Gets the trigger custom events.
        /// </summary>
        List<int> TriggerCustomEvents
        {
            get;
        }

        /// <summary>
        /// Gets the trigger entities.
        /// </summary>
        List<Guid> TriggerEntities
        {
            get;
        }

        /// <summary>
        /// Gets the trigger events.
        /// </summary>
        List<string> TriggerEvents
        {
            get;
        }

        /// <summary>
        /// Gets or sets the trigger time end.
        /// </summary>
        DateTime? TriggerTimeEnd
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the trigger time start.
        /// </summary>
        DateTime? TriggerTimeStart
        {
            get;
            set;
        }
    }
}
