/*
 * Incident data in which every value type is nullable, so each field can be left unset, unlike
 * IIncident, whose Guid, numbers and timestamp are not nullable.
 */
using System;
using System.Collections.Generic;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of IncidentData its callers use.</summary>
    public interface IIncidentData : IFieldObject
    {
        Guid? Guid { get; set; }
        int? AlarmInstance { get; set; }
        string Category { get; set; }
        string Data { get; set; }
        string Event { get; set; }
        IList<Guid> EventEntities { get; set; }
        string FormattedText { get; set; }
        string Notes { get; set; }
        IList<Guid> References { get; set; }
        Guid? Source { get; set; }
        Guid? Template { get; set; }
        DateTime? Timestamp { get; set; }
        string Title { get; set; }
        double? Latitude { get; set; }
        double? Longitude { get; set; }
        /// <summary>
        /// Attached data is a list of kinds, each holding its own list of id and data entries.
        /// </summary>
        IList<IIncidentAttachedKind> AttachedData { get; set; }
        void InitializeAllFields();
    }
}
