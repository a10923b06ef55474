namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Lantedor.Sdk.Rest.Client.Client.Interfaces;
    using Lantedor.Sdk.Rest.Client.Helpers;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// CameraSequenceReportResult class.
    /// </summary>
    /// <seealso cref="Lantedor.Sdk.Rest.Client.Client.Reports.ReportResult" />
    /// <seealso cref="Lantedor.Sdk.Rest.Client.Client.Interfaces.ICameraSequenceReportResult" />
    /// <seealso cref="Lantedor.Sdk.Rest.Client.Client.Interfaces.IReportResult" />
    public class CameraSequenceReportResult : ReportResult, ICameraSequenceReportResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CameraSequenceReportResult"/> class.
        /// </summary>
        public CameraSequenceReportResult()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraSequenceReportResult"/> class.
        /// </summary>
        /// <param name="obj">The object.</param>
        public CameraSequenceReportResult(JObject obj)
            : base(obj)
        {
        }

        /// <summary>
        /// Gets the sequences.
        /// </summary>
        /// <value>
        /// The sequences.
        /// </value>
        public List<ICameraSequence> Sequences { get; private set; }

        /// <inheritdoc/>
        public override IList<IReportInstanceResult> GetResults()
        {
            // Sequences is assigned only in ParseSpecificResponse, so this expects a parsed
            // response. ToList returns a new list on each call, so changes to that list do not
            // reach Sequences.
            return this.Sequences.Cast<IReportInstanceResult>().ToList();
        }

        /// <inheritdoc/>
        protected override void ParseSpecificResponse(JObject body)
        {
            // Sequences is recreated on every parse, so a second parse replaces the earlier rows
            // instead of adding to them. With no rows, the list is empty rather than null.
            var rows = this.GetRows(body);
            this.Sequences = new List<ICameraSequence>();
            foreach (var row in rows)
            {
                // Cells are read by position and must follow the server's column order for this
                // report: camera, archive source, start, end, time zone, capabilities, encoder,
                // usage, origin, media type, origin type, encrypted. This layout differs from the
                // motion event rows, so the indexes cannot be shared with CameraEventReportResult.
                var sequence = new CameraSequence();
                sequence.CameraGuid = row[0].ToSafeValue<Guid>();
                sequence.ArchiveSourceGuid = row[1].ToSafeValue<Guid>();
                sequence.StartTime = row[2].ToSafeValue<DateTime>();
                // StartTime and EndTime are read independently, and nothing here checks that the
                // end follows the start.
                sequence.EndTime = row[3].ToSafeValue<DateTime>();
                sequence.TimeZone = row[4].ToSafeValue<string>();
                sequence.Capabilities = row[5].ToSafeValue<uint>();
                sequence.EncoderGuid = row[6].ToSafeValue<Guid>();
                sequence.UsageGuid = row[7].ToSafeValue<Guid>();
                sequence.OriginGuid = row[8].ToSafeValue<Guid>();
                sequence.MediaTypeGuid = row[9].ToSafeValue<Guid>();
                sequence.OriginType = row[10].ToSafeValue<int>();
                // Encrypted is the last cell, at index 11, so this parse reads twelve cells per
                // row.
                sequence.Encrypted = row[11].ToSafeValue<bool>();
                this.Sequences.Add(sequence);
            }
        }

        /// <summary>
        /// CameraSequence class.
        /// </summary>
        /// <seealso cref="Lantedor.Sdk.Rest.Client.Client.Reports.ReportInstanceResult" />
        /// <seealso cref="Lantedor.Sdk.Rest.Client.Client.Interfaces.ICameraSequence" />
        /// <seealso cref="Lantedor.Sdk.Rest.Client.Client.Interfaces.IReportInstanceResult" />
        public class CameraSequence : ReportInstanceResult, ICameraSequence
        {
            /// <summary>
            /// Gets or sets the camera identifier.
            /// </summary>
            /// <value>
            /// The camera identifier.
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
            /// Gets or sets the start time.
            /// </summary>
            /// <value>
            /// The start time.
            /// </value>
            public DateTime StartTime { get; set; }

            /// <summary>
            /// Gets or sets the end time.
            /// </summary>
            /// <value>
            /// The end time.
            /// </value>
            public DateTime EndTime { get; set; }

            /// <summary>
            /// Gets or sets the time zone.
            /// </summary>
            /// <value>
            /// The time zone.
            /// </value>
            public string TimeZone { get; set; }

            /// <summary>
            /// Gets or sets the encoder capabilities.
            /// </summary>
            /// <value>
            /// The encoder capabilities.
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
            /// Gets or sets the usage unique identifier.
            /// </summary>
            /// <value>
            /// The usage unique identifier.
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

            /// <summary>
            /// Gets or sets a value indicating whether the sequence is encrypted.
            /// </summary>
            /// <value>
            ///   <c>true</c> if encrypted; otherwise, <c>false</c>.
            /// </value>
            public bool Encrypted { get; set; }
        }
    }
}
