using System;
using Lantedor.Mobile.Core.Mvvm;

namespace Lantedor.Mobile.Core
{
    /// <summary>
    /// Diagnostic data transferred across application
    /// </summary>
    public class DiagnosticData: Bindable
    {
        /// <summary>
        /// Each property raises change notification through Bindable.SetProperty, so the data can
        /// be bound directly in views.
        /// </summary>
        string _logSeverity;
        /// <summary>
        /// Log severity.
        /// </summary>
        /// <remarks>
        /// Ex: *Trace*, *Warning*, *Error*, etc
        /// </remarks>
        public string LogSeverity
        {
            get => _logSeverity;
            set => this.SetProperty(ref _logSeverity, value);
        }

        string _message;
        /// <summary>
        /// Message
        /// </summary>
        public string Message
        {
            get => _message;
            set => this.SetProperty(ref _message, value);
        }


        string _details;
        /// <summary>
        /// Details
        /// </summary>
        public string Details
        {
            get => _details;
            set => this.SetProperty(ref _details, value);
        }

        DateTime _timestamp;
        /// <summary>
        /// Timestamp
        /// </summary>
        public DateTime Timestamp
        {
            get => _timestamp;
            set => this.SetProperty(ref _timestamp, value);
        }

        string _tracerId;
        /// <summary>
        /// Track unique Id of the tracer
        /// </summary>
        public string TracerID
        {
            get => _tracerId;
            set => this.SetProperty(ref _tracerId, value);
        }

        /// <summary>
        /// Kept private so outside code must use the public constructor, which always sets
        /// Timestamp.
        /// </summary>
        DiagnosticData()
        {
        }

        /// <summary>
        /// Create new instance of DiagnosticData
        /// </summary>
        /// <param name="tracerId">Track unique Id of the tracer</param>
        /// <param name="logSeverity">Log severity.</param>
        /// <param name="message">Message</param>
        /// <param name="details">Details</param>
        public DiagnosticData(string tracerId, string logSeverity, string message, string details)
        {
            this.TracerID = tracerId;
            this.LogSeverity = logSeverity;
            this.Message = message;
            this.Details = details;
            // The timestamp is UTC and taken at construction, not when the data is displayed.
            Timestamp = DateTime.UtcNow;
        }
    }
}
