/*
 * Holds one row of a camera event report: the camera and archive source, the event time and its
 * time zone, the event type, custom id, value and notes, and the ids of the encoder, usage, origin
 * and media type.
 */
using System;


namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of CameraEventResult its callers use.</summary>
    public interface ICameraEventResult : IReportInstanceResult
    {
        Guid CameraGuid { get; set; }
        Guid ArchiveSourceGuid { get; set; }
        DateTime EventTime { get; set; }
        string TimeZone { get; set; }
        string EventType { get; set; }
        int CustomEventId { get; set; }
        uint Value { get; set; }
        string Notes { get; set; }
        uint Capabilities { get; set; }
        Guid EncoderGuid { get; set; }
        Guid UsageGuid { get; set; }
        Guid OriginGuid { get; set; }
        Guid MediaTypeGuid { get; set; }
        int OriginType { get; set; }
    }
}
