/*
 * Stream usage choices; every member except Performance carries a Text attribute naming a string
 * resource key.
 */
using Lantedor.Mobile.Core.Attributes;

namespace Lantedor.Mobile.Video {
    /// <summary>
    /// Defines the stream usage.
    /// </summary>
    public enum VideoStreamUsage {
        [Text("STR_LIVE", true)]
        Live,
        [Text("STR_RECORDING", true)]
        Recording,
        [Text("STR_REMOTE", true)]
        Remote,
        [Text("STR_LOW_RESOLUTION", true)]
        LowResolution,
        [Text("STR_HIGH_RESOLUTION", true)]
        HighResolution,
        [Text("STR_QUALITY", true)]
        Quality,
        Performance
    }
}
