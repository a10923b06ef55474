/*
 * A routable event reporting a changed incident: its Guid, note, title and timestamp, an IsDeleted
 * flag, an optional position, and the Guids of referenced entities.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Client.Model;
using System;
using System.Collections.Generic;
using Lantedor.Sdk.Rest.Client.Attributes;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    [GeneratedInterface(ClassBase = typeof(FieldObject))]
    public interface IModifiedIncidentEvent : IRoutableEvent
    {
        #region Properties 
        Guid IncidentId { get; set; }

        string IncidentNote { get; set; }

        DateTime IncidentTimestamp { get; set; }

        string IncidentTitle { get; set; }

        bool IsDeleted { get; set; }

        /// <summary>
        /// Latitude and Longitude are nullable doubles, so an incident may carry no position at
        /// all.
        /// </summary>
        Nullable<double> Latitude { get; set; }

        Nullable<double> Longitude { get; set; }

        IList<Guid> ReferencedEntities { get; set; }
        #endregion
    }
}
