using System;

namespace Lantedor.Mobile.Core
{
    /// <summary>
    /// Message bags for DiagnosticEventArgs event.
    /// </summary>
    public class DiagnosticEventArgs : EventArgs
    {
        /// <summary>
        /// Unknown tracerId
        /// </summary>
        public const string UnknownDiagnosticTracerId = "Unknown";
        /// <summary>
        /// Diagnostic data emitted by tracer
        /// </summary>
        public DiagnosticData DiagnosticData { get; }

        /// <summary>
        /// Creates a new instance of DiagnosticEventArgs
        /// </summary>
        /// <param name="data">data emitted by tracer</param>
        public DiagnosticEventArgs(DiagnosticData data)
        {
            // Null data is accepted and stored as is.
            this.DiagnosticData = data;
        }
    }
}
