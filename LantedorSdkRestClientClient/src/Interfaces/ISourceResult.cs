/*
 * Extends IReportInstanceResult with the description of one data source. It holds the data type
 * and source role as Guids, flags for dynamic, event-driven and correlation support, and text for
 * search parameters, descriptor, extended fields and state management. It also holds a geofence
 * map Guid and an integer version.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// This interface specify the structure of a source result
    /// </summary>
    public interface ISourceResult : IReportInstanceResult
    {
        Guid DataType { get; set; }

        Guid SourceRole { get; set; }

        string DataTypeName { get; set; }

        bool IsDynamic { get; set; }

        bool IsEventDriven { get; set; }

        bool SupportsCorrelation { get; set; }

        string SupportedSearchParameters { get; set; }

        string Descriptor { get; set; }

        string SupportedExtendedFields { get; set; }

        string StateManagement { get; set; }

        Guid GeofenceMapId { get; set; }

        int Version { get; set; }
        
    }
}
