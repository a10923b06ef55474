/*
 * Turns the rows of an access control report reply into typed events. ParseSpecificResponse reads
 * each row from GetRows by position into an AccessControlEvent, and GetResults hands the same
 * events out as report instance results. Cells map by index alone, so the reply's column order is
 * the only link between a cell and a property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    /// <summary>
    /// The access control events of an access control report, one row an event, its cells in the order of <see cref="IAccessControlEvent"/>.
    /// </summary>
    public class AccessControlReportResult : ReportResult, IAccessControlReportResult
    {
        /// <summary>
        /// The whole list is replaced on each parse. Outside code can change its items but cannot
        /// swap the list itself.
        /// </summary>
        public List<IAccessControlEvent> Events { get; private set; } = new List<IAccessControlEvent>();

        public AccessControlReportResult()
        {
        }

        public AccessControlReportResult(JObject obj) : base(obj)
        {
        }

        public override IList<IReportInstanceResult> GetResults()
        {
            // ToList builds a new list on every call, so adding to or removing from the returned
            // list leaves Events as it is. Cast checks each event's type at runtime.
            return Events.Cast<IReportInstanceResult>().ToList();
        }

        protected override void ParseSpecificResponse(JObject body)
        {
            // Starting from a new list means a second reply replaces the first reply's events
            // instead of being appended to them.
            Events = new List<IAccessControlEvent>();
            foreach (List<JToken> row in GetRows(body))
            {
                // Reads cells 0 to 23. A row with fewer than 24 cells makes the List indexer throw
                // ArgumentOutOfRangeException, and any extra cells are ignored. For example, cell
                // 15 becomes Status as a byte and cell 23 becomes UnderDuress.
                Events.Add(new AccessControlEvent
                {
                    EventID = row[0].ToSafeValue<int>(),
                    EventTimestamp = row[1].ToSafeValue<DateTime>(),
                    EventType = row[2].ToSafeValue<string>(),
                    CustomEventId = row[3].ToSafeValue<int>(),
                    LocalEventTimestamp = row[4].ToSafeValue<DateTime>(),
                    TimeZone = row[5].ToSafeValue<string>(),
                    UnitGuid = row[6].ToSafeValue<Guid>(),
                    DeviceGuid = row[7].ToSafeValue<Guid>(),
                    AccessPointGuid = row[8].ToSafeValue<Guid>(),
                    AccessPointGroupGuid = row[9].ToSafeValue<Guid>(),
                    CredentialGuid = row[10].ToSafeValue<Guid>(),
                    CredentialGuid2 = row[11].ToSafeValue<Guid>(),
                    CardholderGuid = row[12].ToSafeValue<Guid>(),
                    RuleGuid = row[13].ToSafeValue<Guid>(),
                    CredentialUniqueID = row[14].ToSafeValue<string>(),
                    Status = row[15].ToSafeValue<byte>(),
                    SourceEntityGuid = row[16].ToSafeValue<Guid>(),
                    XmlData = row[17].ToSafeValue<string>(),
                    OfflinePeriod = row[18].ToSafeValue<int>(),
                    EscortCredentialGuid = row[19].ToSafeValue<Guid>(),
                    EscortCredentialGuid2 = row[20].ToSafeValue<Guid>(),
                    EscortCardholderGuid = row[21].ToSafeValue<Guid>(),
                    LicensePlateMatch = row[22].ToSafeValue<bool>(),
                    UnderDuress = row[23].ToSafeValue<bool>(),
                });
            }
        }

        /// <summary>
        /// Holds one row as plain data. Every property has a public setter so the object
        /// initializer above can fill it.
        /// </summary>
        public class AccessControlEvent : ReportInstanceResult, IAccessControlEvent
        {
            public int EventID { get; set; }
            public DateTime EventTimestamp { get; set; }
            public string EventType { get; set; }
            public int CustomEventId { get; set; }
            public DateTime LocalEventTimestamp { get; set; }
            public string TimeZone { get; set; }
            public Guid UnitGuid { get; set; }
            public Guid DeviceGuid { get; set; }
            public Guid AccessPointGuid { get; set; }
            public Guid AccessPointGroupGuid { get; set; }
            public Guid CredentialGuid { get; set; }
            public Guid CredentialGuid2 { get; set; }
            public Guid CardholderGuid { get; set; }
            public Guid RuleGuid { get; set; }
            public string CredentialUniqueID { get; set; }
            /// <summary>
            /// Filled from cell 15 as a byte, so it holds values from 0 to 255.
            /// </summary>
            public byte Status { get; set; }
            public Guid SourceEntityGuid { get; set; }
            public string XmlData { get; set; }
            public int OfflinePeriod { get; set; }
            public Guid EscortCredentialGuid { get; set; }
            public Guid EscortCredentialGuid2 { get; set; }
            public Guid EscortCardholderGuid { get; set; }
            public bool LicensePlateMatch { get; set; }
            public bool UnderDuress { get; set; }
        }
    }
}
