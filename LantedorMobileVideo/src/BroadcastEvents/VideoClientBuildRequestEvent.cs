using System;
using System.Collections.Generic;
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.UI.Core.Video;
using Lantedor.Mobile.Video.Data;

namespace Lantedor.Mobile.Video.BroadcastEvents {
    /// <summary>
    /// Sent to ask for a video client; the response is matched back to the requester by ContextId.
    /// </summary>
    public class VideoClientBuildRequestPayload {
        public IList<VideoCompression> SupportedFormats { get; set; }
        /// <summary>
        /// Use by VideoFeed as the context id.
        /// Object that request the creation of the client should inside set the context id in order to received the response.
        /// </summary>
        public Guid ContextId { get; set; }
        /// <summary>
        /// Identifies the player the client is built for.
        /// </summary>
        public PlayerId BuildParameters { get; set; }
    }

    // Event to get a video client.
    public class VideoClientBuildRequestEvent : BroadcastEvent<VideoClientBuildRequestPayload> { }
}
