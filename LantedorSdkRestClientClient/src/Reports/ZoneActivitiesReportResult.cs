using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    /// <summary>
    /// Typed result of a zone activity report: each row becomes one ZoneEvent, read by column
    /// position.
    /// </summary>
    public class ZoneActivitiesReportResult : ReportResult, IZoneActivitiesReportResult
    {
        /// <summary>
        /// The Events returned
        /// </summary>
        public List<IZoneEvent> Events { get; private set; }

        /// <summary>
        /// Constructor without parameter
        /// Used for the deserialization
        /// </summary>
        public ZoneActivitiesReportResult() {

        }

        /// <summary>
        /// Constructor with a JObject as a parameter
        /// Used to parse a response
        /// A parameter cannot be added to the previus constructor
        /// because it would override the behavior of the deserialization
        /// </summary>
        /// <param name="obj">JObject</param>
        public ZoneActivitiesReportResult(JObject obj) : base(obj) { }

        /// <summary>
        /// Returns the match results from the report
        /// </summary>
        /// <returns>List of results</returns>
        public override IList<IReportInstanceResult> GetResults()
        {
            // Events is null until a body has been parsed, so this throws on an unparsed instance.
            return Events.Cast<IReportInstanceResult>().ToList();
        }


        /// <summary>
        /// This method does the parsing operation that is specific 
        /// to the report type.
        /// Each report type has a different structure for the return values
        /// </summary>
        /// <param name="body">Body to parse</param>
        protected override void ParseSpecificResponse(JObject body)
        {
            // Column order is fixed by index; the eight columns must arrive in the order read
            // below.
            var results = GetRows(body);
            // Replaced on each parse so repeated parses do not accumulate events.
            Events = new List<IZoneEvent>();
            foreach (var item in results)
            {
                ZoneEvent zoneEvent = new ZoneEvent();
                zoneEvent.EventId = item[0].ToSafeValue<int>();
                // The UTC and local timestamps come as separate columns; the local one is paired
                // with the zone id in the next column, not converted here.
                zoneEvent.TimestampUtc = item[1].ToSafeValue<DateTime>();
                zoneEvent.TimestampLocal = item[2].ToSafeValue<DateTime>();
                zoneEvent.TimeZoneId = item[3].ToSafeValue<string>();
                zoneEvent.EventType = item[4].ToSafeValue<string>();
                zoneEvent.CustomEventId = item[5].ToSafeValue<int>();
                zoneEvent.ZoneId = item[6].ToSafeValue<Guid>();
                // Read as a byte, so the gateway value must fit 0 to 255 for the conversion to
                // give it back.
                zoneEvent.OfflinePeriod = item[7].ToSafeValue<byte>();
                Events.Add(zoneEvent);
            }
        }

        /// <summary>
        /// Class for storing Zone activity report instance results
        /// </summary>
        public class ZoneEvent : ReportInstanceResult, IZoneEvent
        {
            /// <summary>
            /// The id of the event
            /// </summary>
            public int EventId {get; set;}
            /// <summary>
            /// The time of the event based in UTC timezone
            /// </summary>
            public DateTime TimestampUtc {get; set;}
            /// <summary>
            /// The time of the event based in the local archiver timezone
            /// </summary>
            public DateTime TimestampLocal {get; set;}
            /// <summary>
            /// The timezone of the local timestamp
            /// </summary>
            public string TimeZoneId {get; set;}
            /// <summary>
            /// The type of the event
            /// </summary>
            public string EventType {get; set;}
            /// <summary>
            /// The id of the event in the Log manager
            /// </summary>
            public int CustomEventId {get; set;}
            /// <summary>
            /// The zone related to the event
            /// </summary>
            public Guid ZoneId {get; set;}
            /// <summary>
            /// Indicates the duration during which the event occurred while the system was offline.
            /// </summary>
            public byte OfflinePeriod {get; set;}

        }
    }
}
