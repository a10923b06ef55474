/*
 * Holds a snapshot for export: filtered and cached diagnostics, the filter and time settings that
 * produced them, optional network test logs, and device and tracer key/value summaries. The XML
 * attributes shape its serialized form, and ToString gives a readable text version. The view model
 * builds it from navigation parameters, then fills the summary lists and cached entries, and may
 * attach or clear network test data before export. ToString writes its sections in a fixed order:
 * device summary, tracer summary, network test, filter context, time range, filtered diagnostics,
 * then cached diagnostics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Diagnostics;
using Lantedor.Mobile.Core;
using Lantedor.Workspace.Data;

namespace Lantedor.Mobile.Application.Pages.ViewModels
{
    [Serializable]
    public class DiagnosticExportModel
    {
        /// <summary>
        /// Each list serializes as a named wrapper element with one child element per entry, for
        /// example FilteredDiagnostics containing Diagnostic elements.
        /// </summary>
        [XmlArray("FilteredDiagnostics")]
        [XmlArrayItem("Diagnostic")]
        public List<DiagnosticData> FilteredDiagnostics { get; set; }

        [XmlArray("CachedDiagnostics")]
        [XmlArrayItem("Diagnostic")]
        public List<DiagnosticData> CachedDiagnostics { get; set; }

        /// <summary>
        /// Stays null until a network test result is attached. While null, the text export prints
        /// the NetworkTest heading with no body.
        /// </summary>
        [XmlArray("NetworkTest")]
        [XmlArrayItem("Request")]
        public List<string> NetworkTestLogs { get; set; }

        /// <summary>
        /// Describes the attached network test run and is only printed when NetworkTestLogs is not
        /// null.
        /// </summary>
        public string NetworkTestDirectory { get; set; }

        /// <summary>
        /// Delay between test requests, printed with an ms suffix.
        /// </summary>
        public int NetworkTestTimeBetweenTests { get; set; }

        [XmlElement("FilterContext")]
        public DiagnosticFilterContext FilterContext { get; set; }

        [XmlElement("TimeFilter")]
        public TimeFilter TimeFilter { get; set; }

        /// <summary>
        /// Device-level pairs. The view model appends common device info first and display info
        /// after it.
        /// </summary>
        [XmlArray("DeviceDiagnosticSummary")]
        [XmlArrayItem("DiagnosticSummaryItem")]
        public List<DiagnosticSummaryItem> DeviceDiagnosticInfo { get; set; }

        [XmlArray("TracerDiagnosticSummary")]
        [XmlArrayItem("DiagnosticSummaryItem")]
        public List<DiagnosticSummaryItem> TracerDiagnosticInfo { get; set; }

        /// <summary>
        /// Each key/value pair serializes as two XML attributes on one element rather than as child
        /// elements.
        /// </summary>
        [Serializable]
        public class DiagnosticSummaryItem
        {
            [XmlAttribute("Key")]
            public string Key { get; set; }

            [XmlAttribute("Value")]
            public string Value { get; set; }

            /// <summary>
            /// The parameterless constructor lets XmlSerializer create instances.
            /// </summary>
            public DiagnosticSummaryItem()
            {
            }

            public DiagnosticSummaryItem(string key, string value)
            {
                Key = key;
                Value = value;
            }
        }

        /// <summary>
        /// This parameterless constructor is for serializers and leaves every list null, unlike the
        /// constructor below.
        /// </summary>
        public DiagnosticExportModel()
        {
        }

        /// <summary>
        /// Copies the diagnostics into a new list, so later changes to the source sequence's
        /// membership do not reach the export. Starts the summary and cached lists empty so callers
        /// can add to them, and leaves NetworkTestLogs null, meaning no test is included.
        /// </summary>
        public DiagnosticExportModel(IEnumerable<DiagnosticData> diagnostics, DiagnosticFilterContext filterContext, TimeFilter timeFilter)
        {
            FilteredDiagnostics = diagnostics.ToList();
            FilterContext = filterContext;
            TimeFilter = timeFilter;
            DeviceDiagnosticInfo = new List<DiagnosticSummaryItem>();
            TracerDiagnosticInfo = new List<DiagnosticSummaryItem>();
            CachedDiagnostics = new List<DiagnosticData>();
        }

        private string FormatTitle(string title)
        {
            // Frames the title between two rows of '=' that are six characters longer than it,
            // matching the "|| " and " ||" padding. For "NetworkTest" (11 characters), each row
            // has 17 '=' and the middle line "|| NetworkTest ||" is also 17 characters.
            var titleSeparator = new string('=', title.Length + 6);
            return titleSeparator + Environment.NewLine + "|| " + title + " ||" + Environment.NewLine + titleSeparator;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();

            sb.AppendLine(FormatTitle("Device Diagnostic Information Summary"));

            // Each summary entry prints as "Key: Value" followed by a blank line.
            foreach (var diagnostic in DeviceDiagnosticInfo)
            {
                sb.AppendLine(diagnostic.Key + ": " + diagnostic.Value);
                sb.AppendLine();
            }

            sb.AppendLine(FormatTitle("Tracer Diagnostic Information Summary"));
            foreach (var diagnostic in TracerDiagnosticInfo)
            {
                sb.AppendLine(diagnostic.Key + ": " + diagnostic.Value);
                sb.AppendLine();
            }

            sb.AppendLine(FormatTitle("NetworkTest"));
            if (NetworkTestLogs != null)
            {
                // The header uses the stored directory and delay, for example "Testing on X with
                // 500ms delay", and each log line is then printed unchanged.
                sb.AppendLine($"Testing on {NetworkTestDirectory} with {NetworkTestTimeBetweenTests}ms delay");
                foreach (var requestLog in NetworkTestLogs)
                {
                    sb.AppendLine(requestLog);
                }
                sb.AppendLine();
            }

            sb.AppendLine(FormatTitle("Filter Context"));
            // Prints every known severity and tracer id with its flag, for example "Error:True,
            // Info:False", not just the enabled ones.
            sb.AppendLine("Message: " + FilterContext.Message);
            sb.AppendLine(string.Format("{0}: {1}", "DisplayTopToBottom", FilterContext.DisplayTopToBottom));
            sb.AppendLine("EnabledLogSeverities: " + string.Join(", ", FilterContext.GetAllLogSeverity().Select(entry => entry.Key + ":" + entry.Value)));
            sb.AppendLine("EnabledTracerIds: " + string.Join(", ", FilterContext.GetAllTracerId().Select(entry => entry.Key + ":" + entry.Value)));
            sb.AppendLine();

            sb.AppendLine($"TimeRange Type: {TimeFilter.SelectedTimeRange}");

            // An AnyTime range has no bounds to print. An open end is shown as the current time,
            // and a null start prints empty.
            if (TimeFilter.SelectedTimeRange != TimeRange.AnyTime)
            {
                var startDate = TimeFilter.ComputeStartDate();
                var endDate = TimeFilter.ComputeEndDate() ?? DateTime.UtcNow;
                sb.AppendLine($"TimeRange: {startDate?.ToLocalTime()} to {endDate.ToLocalTime()}");
            }

            sb.AppendLine();

            sb.AppendLine(FormatTitle("Filtered Diagnostics"));

            foreach (var diagnostic in FilteredDiagnostics)
            {
                // Each entry is a five-line block: local timestamp, "TracerID-LogSeverity",
                // message, details, then a blank line. Cached entries below use the same layout.
                sb.AppendLine($"{diagnostic.Timestamp.ToLocalTime()}{Environment.NewLine}{diagnostic.TracerID}-{diagnostic.LogSeverity}{Environment.NewLine}{diagnostic.Message}{Environment.NewLine}{diagnostic.Details}{Environment.NewLine}");
            }

            sb.AppendLine(FormatTitle("Cached Diagnostics"));

            foreach (var diagnostic in CachedDiagnostics)
            {
                sb.AppendLine($"{diagnostic.Timestamp.ToLocalTime()}{Environment.NewLine}{diagnostic.TracerID}-{diagnostic.LogSeverity}{Environment.NewLine}{diagnostic.Message}{Environment.NewLine}{diagnostic.Details}{Environment.NewLine}");
            }

            return sb.ToString();
        }
    }
}
