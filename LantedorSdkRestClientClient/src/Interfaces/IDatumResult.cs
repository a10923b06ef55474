/*
 * A report row for a datum; unlike IDatum, it stores latitude and longitude directly and keeps the
 * additional parameters as one string.
 */
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface IDatumResult : IReportInstanceResult
    {
        string SourceId { get; set; }

        Guid DataType { get; set; }

        Guid SourceRole { get; set; }

        DateTime TimestampUtc { get; set; }

        double Latitude { get; set; }

        double Longitude { get; set; }

        string AdditionalParameters { get; set; }
    }
}
