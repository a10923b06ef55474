namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Lantedor.Sdk.Rest.Client.Client.Interfaces;
    using Lantedor.Sdk.Rest.Client.Helpers;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// CameraEventReportResult class.
    /// </summary>
    /// <seealso cref="Lantedor.Sdk.Rest.Client.Client.Reports.ReportResult" />
    /// <seealso cref="Lantedor.Sdk.Rest.Client.Client.Interfaces.ICameraEventReportResult" />
    /// <seealso cref="Lantedor.Sdk.Rest.Client.Client.Interfaces.IReportResult" />
    public class CameraEventReportResult : ReportResult, ICameraEventReportResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CameraEventReportResult"/> class.
        /// </summary>
        public CameraEventReportResult()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraEventReportResult"/> class.
        /// </summary>
        /// <param name="obj">The object.</param>
        public CameraEventReportResult(JObject obj)
            : base(obj)
        {
        }

        /// <summary>
        /// Gets the events.
        /// </summary>
        /// <value>
        /// The events.
        /// </value>
        public List<ICameraEventResult> Events { get; private set; }

        /// <inheritdoc />
        public override IList<IReportInstanceResult> GetResults()
        {
            // Events is assigned only in ParseSpecificResponse, so this expects a parsed response.
            // ToList returns a new list on each call, so changes to that list do not reach Events.
            return this.Events.Cast<IReportInstanceResult>().ToList();
        }

        /// <inheritdoc />
        protected override void ParseSpecificResponse(JObject body)
        {
            // Events is recreated on every parse, so a second parse replaces the earlier rows
            // instead of adding to them. With no rows, the list is empty rather than null.
            var rows = this.GetRows(body);
            this.Events = new List<ICameraEventResult>();
            foreach (var row in rows)
            {
                // Cells are read by position, so this order must match the column order the server
                // returns for this report: camera, archive source, event time, time zone, event
                // type, custom event id, value, notes, XML data, capabilities, encoder, usage,
                // origin, media type, origin type. Inserting or moving a column shifts every later
                // index.
                var cameraEventResult = new CameraEventResult();
                cameraEventResult.CameraGuid = row[0].ToSafeValue<Guid>();
                cameraEventResult.ArchiveSourceGuid = row[1].ToSafeValue<Guid>();
                // The time zone is kept as a separate string, and EventTime is not adjusted with
                // it here.
                cameraEventResult.EventTime = row[2].ToSafeValue<DateTime>();
                cameraEventResult.TimeZone = row[3].ToSafeValue<string>();
                cameraEventResult.EventType = row[4].ToSafeValue<string>();
                // CustomEventId and OriginType are read as int, while Value and Capabilities are
                // read as uint. Each type argument must match the property it fills.
                cameraEventResult.CustomEventId = row[5].ToSafeValue<int>();
                cameraEventResult.Value = row[6].ToSafeValue<uint>();
                cameraEventResult.Notes = row[7].ToSafeValue<string>();
                cameraEventResult.XMLData = row[8].ToSafeValue<string>();
                cameraEventResult.Capabilities = row[9].ToSafeValue<uint>();
                cameraEventResult.EncoderGuid = row[10].ToSafeValue<Guid>();
                cameraEventResult.UsageGuid = row[11].ToSafeValue<Guid>();
                cameraEventResult.OriginGuid = row[12].ToSafeValue<Guid>();
                cameraEventResult.MediaTypeGuid = row[13].ToSafeValue<Guid>();
                cameraEventResult.OriginType = row[14].ToSafeValue<int>();
                this.Events.Add(cameraEventResult);
            }
        }

        /// <summary>
        /// CameraEventResult class.
        /// </summary>
        /// <seealso cref="Lantedor.Sdk.Rest.Client.Client.Reports.ReportInstanceResult" />
        /// <seealso cref="Lantedor.Sdk.Rest.Client.Client.Interfaces.ICameraEventResult" />
        /// <seealso cref="Lantedor.Sdk.Rest.Client.Client.Interfaces.IReportInstanceResult" />
        public class CameraEventResult : ReportInstanceResult, ICameraEventResult
        {
            /// <summary>
            /// Gets or sets the camera GUID.
            /// </summary>
            /// <value>
            /// The camera GUID.
            /// </value>
            public Guid CameraGuid { get; set; }

            /// <summary>
            /// Gets or sets the archive source unique identifier.
            /// </summary>
            /// <value>
            /// The archive source unique identifier.
            /// </value>
            public Guid ArchiveSourceGuid { get; set; }

            /// <summary>
            /// Gets or sets the event time.
            /// </summary>
            /// <value>
            /// The event time.
            /// </value>
            public DateTime EventTime { get; set; }

            /// <summary>
            /// Gets or sets the time zone.
            /// </summary>
            /// <value>
            /// The time zone.
            /// </value>
            public string TimeZone { get; set; }

            /// <summary>
            /// Gets or sets the type of the event.
            /// </summary>
            /// <value>
            /// The type of the event.
            /// </value>
            public string EventType { get; set; }

            /// <summary>
            /// Gets or sets the custom event identifier.
            /// </summary>
            /// <value>
            /// The custom event identifier.
            /// </value>
            public int CustomEventId { get; set; }

            /// <summary>
            /// Gets or sets the value.
            /// </summary>
            /// <value>
            /// The value.
            /// </value>
            public uint Value { get; set; }

            /// <summary>
            /// Gets or sets the notes.
            /// </summary>
            /// <value>
            /// The notes.
            /// </value>
            public string Notes { get; set; }

            /// <summary>
            /// Gets or sets the XML data.
            /// </summary>
            /// <value>
            /// The XML data.
            /// </value>
            public string XMLData { get; set; }

            /// <summary>
            /// Gets or sets the capabilities.
            /// </summary>
            /// <value>
            /// The capabilities.
            /// </value>
            public uint Capabilities { get; set; }

            /// <summary>
            /// Gets or sets the encoder unique identifier.
            /// </summary>
            /// <value>
            /// The encoder unique identifier.
            /// </value>
            public Guid EncoderGuid { get; set; }

            /// <summary>
            /// Gets or sets the usage GUID.
            /// </summary>
            /// <value>
            /// The usage GUID.
            /// </value>
            public Guid UsageGuid { get; set; }

            /// <summary>
            /// Gets or sets the origin unique identifier.
            /// </summary>
            /// <value>
            /// The origin unique identifier.
            /// </value>
            public Guid OriginGuid { get; set; }

            /// <summary>
            /// Gets or sets the media type unique identifier.
            /// </summary>
            /// <value>
            /// The media type unique identifier.
            /// </value>
            public Guid MediaTypeGuid { get; set; }

            /// <summary>
            /// Gets or sets the type of the origin.
            /// </summary>
            /// <value>
            /// The type of the origin.
            /// </value>
            public int OriginType { get; set; }
        }
    }
}
