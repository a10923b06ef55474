/*
 * Holds one sequence in a camera report result: the camera and archive source, the start and end
 * times with their time zone, capabilities, and the ids of the encoder, usage, origin and media
 * type.
 */
using System;


namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of CameraSequence its callers use.</summary>
    public interface ICameraSequence : IReportInstanceResult
    {
        Guid CameraGuid { get; set; }
        Guid ArchiveSourceGuid { get; set; }
        DateTime StartTime { get; set; }
        DateTime EndTime { get; set; }
        string TimeZone { get; set; }
        uint Capabilities { get; set; }
        Guid EncoderGuid { get; set; }
        Guid UsageGuid { get; set; }
        Guid OriginGuid { get; set; }
        Guid MediaTypeGuid { get; set; }
        int OriginType { get; set; }
    }
}
