/*
 * Turns the tabular body of an LPR hit report into typed Hit objects and exposes them through the
 * generic report-result interface. ParseSpecificResponse takes the rows returned by GetRows, maps
 * each row's columns by fixed position onto a new Hit, and collects them in Hits. GetResults then
 * hands the same hits back as IReportInstanceResult. Hits is assigned only inside
 * ParseSpecificResponse, so that method must run before GetResults is called. Hit itself is a
 * plain property bag with one property per column.
 */
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    /// <summary>
    /// Results are kept in the Hits list, which stays null until ParseSpecificResponse has run.
    /// </summary>
    public class LprHitReportResult : ReportResult, ILprHitReportResult
    {
        /// <summary>
        /// The private setter means only this class replaces the list, but callers can still add or
        /// remove items on the list they get back.
        /// </summary>
        public List<IHit> Hits { get; private set; }

        /// <summary>
        /// Leaves Hits null; only a later ParseSpecificResponse call fills it.
        /// </summary>
        public LprHitReportResult() { }
        /// <summary>
        /// Only forwards obj to the ReportResult constructor; this constructor does nothing else
        /// with it.
        /// </summary>
        public LprHitReportResult(JObject obj) : base(obj) { }

        /// <summary>
        /// Builds a new list on every call, so changing the returned list leaves Hits untouched. If
        /// Hits is still null, Cast throws ArgumentNullException. An element that is not an
        /// IReportInstanceResult makes the cast throw InvalidCastException.
        /// </summary>
        public override IList<IReportInstanceResult> GetResults()
        {
            return Hits.Cast<IReportInstanceResult>().ToList();
        }

        protected override void ParseSpecificResponse(JObject body)
        {
            var rows = GetRows(body);
            // Hits is replaced, not appended to, so parsing a second body discards the hits from
            // the first. A body with no rows leaves an empty list rather than null.
            Hits = new List<IHit>();

            foreach (var row in rows)
            {
                // Columns are read purely by position, so the indexes must match the server's
                // column order exactly, and each row needs at least 90 entries (0 to 89). Columns
                // 13 to 42 describe the first read and 43 to 72 the second, in largely parallel
                // blocks 30 apart: for example, Read1Plate is at 26 and Read2Plate at 56, and
                // Read1X is at 29 and Read2X at 59. From column 73 on, hit-level fields are mixed
                // with later per-read additions. Int columns such as HitType and ReasonType stay
                // raw numbers, with no enum conversion.
                var hit = new Hit
                {
                    HitId = row[0].ToSafeValue<Guid>(),
                    LprRuleId = row[1].ToSafeValue<Guid>(),
                    Timestamp = row[2].ToSafeValue<DateTime>(),
                    TimestampUtc = row[3].ToSafeValue<DateTime>(),
                    TimestampImported = row[4].ToSafeValue<DateTime>(),
                    TimestampUtcImported = row[5].ToSafeValue<DateTime>(),
                    TimeZoneId = row[6].ToSafeValue<string>(),
                    UserActionType = row[7].ToSafeValue<int>(),
                    HitType = row[8].ToSafeValue<int>(),
                    ReasonType = row[9].ToSafeValue<int>(),
                    ExtraInfo = row[10].ToSafeValue<string>(),
                    AttributesXml = row[11].ToSafeValue<string>(),
                    ProcessedFlag = row[12].ToSafeValue<int>(),
                    Read1Id = row[13].ToSafeValue<Guid>(),
                    Read1UnitId = row[14].ToSafeValue<Guid>(),
                    Read1UserId = row[15].ToSafeValue<Guid>(),
                    Read1PatrollerId = row[16].ToSafeValue<Guid>(),
                    Read1ZoneId = row[17].ToSafeValue<Guid>(),
                    Read1LotId = row[18].ToSafeValue<Guid>(),
                    Read1PermitCategoryId = row[19].ToSafeValue<Guid>(),
                    Read1LprCameraDeviceId = row[20].ToSafeValue<Guid>(),
                    Read1Timestamp = row[21].ToSafeValue<DateTime>(),
                    Read1TimestampUtc = row[22].ToSafeValue<DateTime>(),
                    Read1TimestampImported = row[23].ToSafeValue<DateTime>(),
                    Read1TimestampUtcImported = row[24].ToSafeValue<DateTime>(),
                    Read1TimeZoneId = row[25].ToSafeValue<string>(),
                    Read1Plate = row[26].ToSafeValue<string>(),
                    Read1PlateState = row[27].ToSafeValue<string>(),
                    Read1MapType = row[28].ToSafeValue<int>(),
                    Read1X = row[29].ToSafeValue<double>(),
                    Read1Y = row[30].ToSafeValue<double>(),
                    Read1Street = row[31].ToSafeValue<string>(),
                    Read1CivicNumber = row[32].ToSafeValue<int>(),
                    Read1UnitHeading = row[33].ToSafeValue<double>(),
                    Read1UnitSpeed = row[34].ToSafeValue<double>(),
                    Read1IsManualRead = row[35].ToSafeValue<bool>(),
                    Read1LprImage = row[36].ToSafeValue<string>(),
                    Read1LprThumbnailImage = row[37].ToSafeValue<string>(),
                    Read1ContextImage = row[38].ToSafeValue<string>(),
                    Read1ContextThumbnailImage = row[39].ToSafeValue<string>(),
                    Read1OverviewOrTireImage = row[40].ToSafeValue<string>(),
                    Read1OverviewOrTireThumbnailImage = row[41].ToSafeValue<string>(),
                    Read1Watermark = row[42].ToSafeValue<string>(),
                    Read2Id = row[43].ToSafeValue<Guid>(),
                    Read2UserId = row[44].ToSafeValue<Guid>(),
                    Read2UnitId = row[45].ToSafeValue<Guid>(),
                    Read2PatrollerId = row[46].ToSafeValue<Guid>(),
                    Read2ZoneId = row[47].ToSafeValue<Guid>(),
                    Read2LotId = row[48].ToSafeValue<Guid>(),
                    Read2PermitCategoryId = row[49].ToSafeValue<Guid>(),
                    Read2LprCameraDeviceId = row[50].ToSafeValue<Guid>(),
                    Read2Timestamp = row[51].ToSafeValue<DateTime>(),
                    Read2TimestampUtc = row[52].ToSafeValue<DateTime>(),
                    Read2TimestampImported = row[53].ToSafeValue<DateTime>(),
                    Read2TimestampUtcImported = row[54].ToSafeValue<DateTime>(),
                    Read2TimeZoneId = row[55].ToSafeValue<string>(),
                    Read2Plate = row[56].ToSafeValue<string>(),
                    Read2PlateState = row[57].ToSafeValue<string>(),
                    Read2MapType = row[58].ToSafeValue<int>(),
                    Read2X = row[59].ToSafeValue<double>(),
                    Read2Y = row[60].ToSafeValue<double>(),
                    Read2Street = row[61].ToSafeValue<string>(),
                    Read2CivicNumber = row[62].ToSafeValue<int>(),
                    Read2UnitHeading = row[63].ToSafeValue<double>(),
                    Read2UnitSpeed = row[64].ToSafeValue<double>(),
                    Read2IsManualRead = row[65].ToSafeValue<bool>(),
                    Read2LprImage = row[66].ToSafeValue<string>(),
                    Read2LprThumbnailImage = row[67].ToSafeValue<string>(),
                    Read2ContextImage = row[68].ToSafeValue<string>(),
                    Read2ContextThumbnailImage = row[69].ToSafeValue<string>(),
                    Read2OverviewOrTireImage = row[70].ToSafeValue<string>(),
                    Read2OverviewOrTireThumbnailImage = row[71].ToSafeValue<string>(),
                    Read2Watermark = row[72].ToSafeValue<string>(),
                    Watermark = row[73].ToSafeValue<string>(),
                    IsProtected = row[74].ToSafeValue<bool>(),
                    RejectReason = row[75].ToSafeValue<string>(),
                    HasValidWatermark = row[76].ToSafeValue<bool>(),
                    Read1OffloadTimestampUtc = row[77].ToSafeValue<DateTime>(),
                    Read2OffloadTimestampUtc = row[78].ToSafeValue<DateTime>(),
                    OffloadTimestampUtc = row[79].ToSafeValue<DateTime>(),
                    Read1AttributesXml = row[80].ToSafeValue<string>(),
                    Read2AttributesXml = row[81].ToSafeValue<string>(),
                    Read1FormattedAddress = row[82].ToSafeValue<string>(),
                    Read2FormattedAddress = row[83].ToSafeValue<string>(),
                    Read1IsEditedRead = row[84].ToSafeValue<bool>(),
                    Read2IsEditedRead = row[85].ToSafeValue<bool>(),
                    ProtectionExpirationUtc = row[86].ToSafeValue<DateTime>(),
                    Read1ImagesWatermark = row[87].ToSafeValue<string>(),
                    Read2ImagesWatermark = row[88].ToSafeValue<string>(),
                    ImagesWatermark = row[89].ToSafeValue<string>(),
                };

                // Hits are added in row order, so Hits keeps the order in which GetRows returned
                // them.
                Hits.Add(hit);
            }
        }

        /// <summary>
        /// One report row. Every property declared here is set once by ParseSpecificResponse and
        /// has a public setter, so callers may overwrite it.
        /// </summary>
        public class Hit : ReportInstanceResult, IHit
        {
            /// <summary>
            /// Columns 0 to 12 hold the hit record itself, before the first read's fields.
            /// </summary>
            public Guid HitId { get; set; }
            public Guid LprRuleId { get; set; }
            /// <summary>
            /// Timestamp and TimestampUtc are separate columns (2 and 3), as are the imported pair
            /// (4 and 5). Nothing here converts one into the other, and TimeZoneId (column 6) is
            /// kept as text.
            /// </summary>
            public DateTime Timestamp { get; set; }
            public DateTime TimestampUtc { get; set; }
            public DateTime TimestampImported { get; set; }
            public DateTime TimestampUtcImported { get; set; }
            public string TimeZoneId { get; set; }
            public int UserActionType { get; set; }
            public int HitType { get; set; }
            public int ReasonType { get; set; }
            public string ExtraInfo { get; set; }
            public string AttributesXml { get; set; }
            public int ProcessedFlag { get; set; }
            /// <summary>
            /// Columns 13 to 42, from Read1Id through Read1Watermark, come from the first read.
            /// </summary>
            public Guid Read1Id { get; set; }
            public Guid Read1UnitId { get; set; }
            public Guid Read1UserId { get; set; }
            public Guid Read1PatrollerId { get; set; }
            public Guid Read1ZoneId { get; set; }
            public Guid Read1LotId { get; set; }
            public Guid Read1PermitCategoryId { get; set; }
            public Guid Read1LprCameraDeviceId { get; set; }
            public DateTime Read1Timestamp { get; set; }
            public DateTime Read1TimestampUtc { get; set; }
            public DateTime Read1TimestampImported { get; set; }
            public DateTime Read1TimestampUtcImported { get; set; }
            public string Read1TimeZoneId { get; set; }
            public string Read1Plate { get; set; }
            public string Read1PlateState { get; set; }
            public int Read1MapType { get; set; }
            /// <summary>
            /// Read1X and Read1Y are doubles from columns 29 and 30; Read1MapType from column 28 is
            /// stored beside them as a raw int.
            /// </summary>
            public double Read1X { get; set; }
            public double Read1Y { get; set; }
            public string Read1Street { get; set; }
            public int Read1CivicNumber { get; set; }
            public double Read1UnitHeading { get; set; }
            public double Read1UnitSpeed { get; set; }
            public bool Read1IsManualRead { get; set; }
            /// <summary>
            /// Image fields from columns 36 to 41 are stored as strings, as the column returns
            /// them; nothing here decodes them.
            /// </summary>
            public string Read1LprImage { get; set; }
            public string Read1LprThumbnailImage { get; set; }
            public string Read1ContextImage { get; set; }
            public string Read1ContextThumbnailImage { get; set; }
            public string Read1OverviewOrTireImage { get; set; }
            public string Read1OverviewOrTireThumbnailImage { get; set; }
            public string Read1Watermark { get; set; }
            /// <summary>
            /// Columns 43 to 72 hold the same kinds of fields for the second read.
            /// </summary>
            public Guid Read2Id { get; set; }
            public Guid Read2UserId { get; set; }
            public Guid Read2UnitId { get; set; }
            public Guid Read2PatrollerId { get; set; }
            public Guid Read2ZoneId { get; set; }
            public Guid Read2LotId { get; set; }
            public Guid Read2PermitCategoryId { get; set; }
            public Guid Read2LprCameraDeviceId { get; set; }
            public DateTime Read2Timestamp { get; set; }
            public DateTime Read2TimestampUtc { get; set; }
            public DateTime Read2TimestampImported { get; set; }
            public DateTime Read2TimestampUtcImported { get; set; }
            public string Read2TimeZoneId { get; set; }
            public string Read2Plate { get; set; }
            public string Read2PlateState { get; set; }
            public int Read2MapType { get; set; }
            public double Read2X { get; set; }
            public double Read2Y { get; set; }
            public string Read2Street { get; set; }
            public int Read2CivicNumber { get; set; }
            public double Read2UnitHeading { get; set; }
            public double Read2UnitSpeed { get; set; }
            public bool Read2IsManualRead { get; set; }
            public string Read2LprImage { get; set; }
            public string Read2LprThumbnailImage { get; set; }
            public string Read2ContextImage { get; set; }
            public string Read2ContextThumbnailImage { get; set; }
            public string Read2OverviewOrTireImage { get; set; }
            public string Read2OverviewOrTireThumbnailImage { get; set; }
            public string Read2Watermark { get; set; }
            /// <summary>
            /// Columns 73 to 76 are hit-level again: watermark, protection flag, reject reason and
            /// watermark validity.
            /// </summary>
            public string Watermark { get; set; }
            public bool IsProtected { get; set; }
            public string RejectReason { get; set; }
            public bool HasValidWatermark { get; set; }
            /// <summary>
            /// Columns 77 to 89 add per-read and hit-level values after the original blocks.
            /// Property order here follows column order, which keeps the mapping easy to check
            /// against the parser.
            /// </summary>
            public DateTime Read1OffloadTimestampUtc { get; set; }
            public DateTime Read2OffloadTimestampUtc { get; set; }
            public DateTime OffloadTimestampUtc { get; set; }
            public string Read1AttributesXml { get; set; }
            public string Read2AttributesXml { get; set; }
            public string Read1FormattedAddress { get; set; }
            public string Read2FormattedAddress { get; set; }
            public bool Read1IsEditedRead { get; set; }
            public bool Read2IsEditedRead { get; set; }
            public DateTime ProtectionExpirationUtc { get; set; }
            public string Read1ImagesWatermark { get; set; }
            public string Read2ImagesWatermark { get; set; }
            /// <summary>
            /// Column 89 is the last one read. A column appended to the report would need a new
            /// property after this one and a matching row[90] read in ParseSpecificResponse.
            /// </summary>
            public string ImagesWatermark { get; set; }
        }
    }
}
