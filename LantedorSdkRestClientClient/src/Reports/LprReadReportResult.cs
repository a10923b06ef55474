/*
 * Turns the table in an LPR read report reply into typed Read objects. The JObject constructor
 * runs ReportResult.Load, which fills the shared status fields and then calls
 * ParseSpecificResponse here, so Reads is populated during construction. Each row is mapped purely
 * by cell position, and GetResults exposes the reads through the common IReportInstanceResult
 * interface.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    public class LprReadReportResult : ReportResult, ILprReadReportResult
    {
        public List<IRead> Reads { get; private set; }

        public LprReadReportResult()
        {
        }

        public LprReadReportResult(JObject obj) : base(obj)
        {
        }

        /// <summary>
        /// Builds a new list on each call; Reads stays null for an instance made with the
        /// parameterless constructor until parsing runs, and Cast then throws
        /// ArgumentNullException.
        /// </summary>
        public override IList<IReportInstanceResult> GetResults()
        {
            return Reads.Cast<IReportInstanceResult>().ToList();
        }

        protected override void ParseSpecificResponse(JObject body)
        {
            // Rows from every result block are flattened into one table, so reads from several
            // blocks end up in a single list in arrival order.
            List<List<JToken>> table = GetRows(body);
            // Replaced rather than appended to, so parsing again discards earlier reads.
            Reads = new List<IRead>();
            foreach (List<JToken> row in table)
            {
                // Values are read by fixed cell position 0 through 41, so the server's column
                // order must match this mapping exactly; a row with fewer than 42 cells makes the
                // list indexer throw ArgumentOutOfRangeException. Each cell is converted to its
                // property's type with ToSafeValue; for example, cell 15 becomes the int MapType
                // and cell 31 the short InventoryIndex.
                Read read = new Read
                {
                    ReadId = row[0].ToSafeValue<Guid>(),
                    UserId = row[1].ToSafeValue<Guid>(),
                    UnitId = row[2].ToSafeValue<Guid>(),
                    PatrollerId = row[3].ToSafeValue<Guid>(),
                    ZoneId = row[4].ToSafeValue<Guid>(),
                    LotId = row[5].ToSafeValue<Guid>(),
                    PermitCategoryId = row[6].ToSafeValue<Guid>(),
                    LprCameraDeviceId = row[7].ToSafeValue<Guid>(),
                    Timestamp = row[8].ToSafeValue<DateTime>(),
                    TimestampUtc = row[9].ToSafeValue<DateTime>(),
                    TimestampImported = row[10].ToSafeValue<DateTime>(),
                    TimestampUtcImported = row[11].ToSafeValue<DateTime>(),
                    TimeZoneId = row[12].ToSafeValue<string>(),
                    Plate = row[13].ToSafeValue<string>(),
                    PlateState = row[14].ToSafeValue<string>(),
                    MapType = row[15].ToSafeValue<int>(),
                    X = row[16].ToSafeValue<double>(),
                    Y = row[17].ToSafeValue<double>(),
                    Street = row[18].ToSafeValue<string>(),
                    CivicNumber = row[19].ToSafeValue<int>(),
                    UnitHeading = row[20].ToSafeValue<double>(),
                    UnitSpeed = row[21].ToSafeValue<double>(),
                    IsManualRead = row[22].ToSafeValue<bool>(),
                    IsHit = row[23].ToSafeValue<bool>(),
                    ProcessedFlag = row[24].ToSafeValue<int>(),
                    LprImage = row[25].ToSafeValue<string>(),
                    LprThumbnailImage = row[26].ToSafeValue<string>(),
                    ContextImage = row[27].ToSafeValue<string>(),
                    ContextThumbnailImage = row[28].ToSafeValue<string>(),
                    OverviewOrTireImage = row[29].ToSafeValue<string>(),
                    OverviewOrTireThumbnailImage = row[30].ToSafeValue<string>(),
                    InventoryIndex = row[31].ToSafeValue<short>(),
                    TimeSpanParked = row[32].ToSafeValue<int>(),
                    Watermark = row[33].ToSafeValue<string>(),
                    IsProtected = row[34].ToSafeValue<bool>(),
                    HasValidWatermark = row[35].ToSafeValue<bool>(),
                    OffloadTimestampUtc = row[36].ToSafeValue<DateTime>(),
                    AttributesXml = row[37].ToSafeValue<string>(),
                    FormattedAddress = row[38].ToSafeValue<string>(),
                    IsEditedRead = row[39].ToSafeValue<bool>(),
                    ProtectionExpirationUtc = row[40].ToSafeValue<DateTime>(),
                    ImagesWatermark = row[41].ToSafeValue<string>()
                };
                Reads.Add(read);
            }
        }

        /// <summary>
        /// Plain data holder for one read; ToJson from ReportInstanceResult serializes these public
        /// properties, so adding or renaming one also changes that JSON.
        /// </summary>
        public class Read : ReportInstanceResult, IRead
        {
            public Guid ReadId { get; set; }
            public Guid UserId { get; set; }
            public Guid UnitId { get; set; }
            public Guid PatrollerId { get; set; }
            public Guid ZoneId { get; set; }
            public Guid LotId { get; set; }
            public Guid PermitCategoryId { get; set; }
            public Guid LprCameraDeviceId { get; set; }
            /// <summary>
            /// Local and UTC stamps come from separate cells (8 and 9, and 10 and 11 for the import
            /// time); nothing here converts one into the other.
            /// </summary>
            public DateTime Timestamp { get; set; }
            public DateTime TimestampUtc { get; set; }
            public DateTime TimestampImported { get; set; }
            public DateTime TimestampUtcImported { get; set; }
            public string TimeZoneId { get; set; }
            public string Plate { get; set; }
            public string PlateState { get; set; }
            public int MapType { get; set; }
            /// <summary>
            /// X and Y come from cells 16 and 17 as doubles, with MapType from cell 15 kept beside
            /// them as a plain int.
            /// </summary>
            public double X { get; set; }
            public double Y { get; set; }
            public string Street { get; set; }
            public int CivicNumber { get; set; }
            public double UnitHeading { get; set; }
            public double UnitSpeed { get; set; }
            public bool IsManualRead { get; set; }
            public bool IsHit { get; set; }
            public int ProcessedFlag { get; set; }
            public string LprImage { get; set; }
            public string LprThumbnailImage { get; set; }
            public string ContextImage { get; set; }
            public string ContextThumbnailImage { get; set; }
            public string OverviewOrTireImage { get; set; }
            public string OverviewOrTireThumbnailImage { get; set; }
            public short InventoryIndex { get; set; }
            public int TimeSpanParked { get; set; }
            public string Watermark { get; set; }
            public bool IsProtected { get; set; }
            public bool HasValidWatermark { get; set; }
            public DateTime OffloadTimestampUtc { get; set; }
            public string AttributesXml { get; set; }
            public string FormattedAddress { get; set; }
            public bool IsEditedRead { get; set; }
            public DateTime ProtectionExpirationUtc { get; set; }
            public string ImagesWatermark { get; set; }
        }
    }
}
