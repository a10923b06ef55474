/*
 * Carries an export's status and progress to event handlers, with both values fixed at
 * construction.
 */
using System;

namespace Lantedor.Media.Gateway.Client.Common
{
    public class ExportProgressArgs : EventArgs
    {
        public SignalREvent.ExportStatus Status { get; }

        /// <summary>
        /// A fraction from 0 to 1.
        /// </summary>
        public float Progress { get; }

        public ExportProgressArgs(SignalREvent.ExportStatus status, float progress)
        {
            Status = status;
            Progress = progress;
        }
    }
}
