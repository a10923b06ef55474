/*
 * Describes one hit row of a hit report result as a flat set of settable properties. It holds the
 * hit's own id, rule, type and timestamps, then two parallel groups of read data prefixed Read1
 * and Read2, then watermark and protection data. Because it is an IReportInstanceResult, a hit can
 * sit in the generic result list that a report returns.
 */
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of Hit its callers use.</summary>
    public interface IHit : IReportInstanceResult
    {
        Guid HitId { get; set; }
        Guid LprRuleId { get; set; }
        /// <summary>
        /// Each time comes as a pair of a plain value and a Utc value, and the Imported pair
        /// repeats that split; TimeZoneId is held as a string beside them.
        /// </summary>
        DateTime Timestamp { get; set; }
        DateTime TimestampUtc { get; set; }
        DateTime TimestampImported { get; set; }
        DateTime TimestampUtcImported { get; set; }
        string TimeZoneId { get; set; }
        int HitType { get; set; }
        string ExtraInfo { get; set; }
        string AttributesXml { get; set; }
        int ProcessedFlag { get; set; }
        Guid Read1Id { get; set; }
        Guid Read1UnitId { get; set; }
        Guid Read1PatrollerId { get; set; }
        Guid Read1LprCameraDeviceId { get; set; }
        DateTime Read1TimestampUtc { get; set; }
        string Read1Plate { get; set; }
        string Read1PlateState { get; set; }
        double Read1X { get; set; }
        double Read1Y { get; set; }
        string Read1Street { get; set; }
        int Read1CivicNumber { get; set; }
        bool Read1IsManualRead { get; set; }
        string Read1LprThumbnailImage { get; set; }
        string Read1ContextThumbnailImage { get; set; }
        /// <summary>
        /// The Read2 group repeats the Read1 fields one for one, except that it has no unit id
        /// property.
        /// </summary>
        Guid Read2Id { get; set; }
        Guid Read2PatrollerId { get; set; }
        Guid Read2LprCameraDeviceId { get; set; }
        DateTime Read2TimestampUtc { get; set; }
        string Read2Plate { get; set; }
        string Read2PlateState { get; set; }
        double Read2X { get; set; }
        double Read2Y { get; set; }
        string Read2Street { get; set; }
        int Read2CivicNumber { get; set; }
        bool Read2IsManualRead { get; set; }
        string Read2LprThumbnailImage { get; set; }
        string Read2ContextThumbnailImage { get; set; }
        string Watermark { get; set; }
        bool IsProtected { get; set; }
        bool HasValidWatermark { get; set; }
        DateTime OffloadTimestampUtc { get; set; }
        string Read1AttributesXml { get; set; }
        string Read2AttributesXml { get; set; }
        string Read1FormattedAddress { get; set; }
        string Read2FormattedAddress { get; set; }
        DateTime ProtectionExpirationUtc { get; set; }
        string ImagesWatermark { get; set; }
    }
}
