using System;

namespace Lantedor.Mobile.Video.VideoFeedBehaviors
{
    /// <summary>
    /// Error message EventArgs
    /// </summary>
    public class VideoErrorMessageArgs : EventArgs
    {
        /// <summary>
        /// Error message
        /// </summary>
        public string Message { get; private set; }
        /// <summary>
        /// Error detail
        /// </summary>
        public string Details { get; private set; }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="message">Error message</param>
        /// <param name="details">Error detail</param>
        public VideoErrorMessageArgs(string message, string details)
        {
            // Values are kept as given; ProcessError passes empty strings when there is no error.
            Message = message;
            Details = details;
        }
    }
}
