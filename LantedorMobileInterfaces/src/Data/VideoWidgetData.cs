using System;
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Mobile.Interfaces.Data
{
    /// <summary>
    /// Context for a video widget.
    /// </summary>
    public class VideoWidgetData
    {
        /// <summary>
        /// Camera entity.
        /// </summary>
        public CameraEntity Camera { get; }

        /// <summary>
        /// Video seek time.
        /// </summary>
        public DateTime? SeekTime { get; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="camera">Camera entity.</param>
        /// <param name="seekTime">Video seek time.</param>
        public VideoWidgetData( CameraEntity camera, DateTime seekTime ) : this( camera )
        {
            // This overload runs after the camera-only one, so Camera is set first.
            SeekTime = seekTime;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="camera">Camera entity.</param>
        public VideoWidgetData( CameraEntity camera )
        {
            // SeekTime stays null here.
            Camera = camera;
        }
    }
}
