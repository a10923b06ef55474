using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.UI.Core.Video;

namespace Lantedor.Mobile.Video.Interfaces {
    /// <summary>
    /// InitializeAsync must complete after the server connection before the format list, qualities
    /// and default usages can be relied on.
    /// </summary>
    public interface ISupportedVideoStreamService : IDisposable {
        /// <summary>
        /// Gets the highest video quality supported on Wifi network.
        /// </summary>
        VideoQuality WifiHighestVideoQuality { get; }

        /// <summary>
        /// Gets the highest video quality supported on Cellular network.
        /// </summary>
        VideoQuality CellularHighestVideoQuality { get; }
        
        /// <summary>
        /// Gets the default stream usage for Cellular network.
        /// </summary>
        VideoStreamUsage DefaultCellularVideoStreamUsage { get; }

        /// <summary>
        /// Gets the default stream usage for Wifi network.
        /// </summary>
        VideoStreamUsage DefaultWiFiVideoStreamUsage { get; }

        /// <summary>
        /// Gets the formats supported by both this mob device and the SC.
        /// </summary>
        IList<VideoCompression> SupportedVideoFormats { get; }

        /// <summary>
        /// Gets a boolean indicating if the <see cref="videoFormat"/> is supported bu both this mob device and the SC.
        /// Initialize method needs to be called before relying on this method.
        /// </summary>
        /// <param name="videoFormat"></param>
        /// <returns></returns>
        bool IsFormatSupported(VideoCompression videoFormat);

        /// <summary>
        /// Initializes this service.
        /// This needs to be called when SC is connected.
        /// This must be called before start using this service.
        /// </summary>
        Task InitializeAsync();
    }
}
