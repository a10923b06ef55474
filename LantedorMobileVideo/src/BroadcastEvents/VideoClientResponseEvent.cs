/*
 * Payloads and events for video clients: a build response carries the context id with either a
 * client or the exception from building it, and a kill request names a client and whether to kill
 * it at once.
 */
using System;
using Lantedor.Mobile.Core.Events;
using Lantedor.Media.Gateway.Client.Interfaces;

namespace Lantedor.Mobile.Video.BroadcastEvents {
    public class VideoClientBuiltResponsePayload {
        public Guid ContextId { get; set; }
        public IVideoClient VideoClient { get; set; }
        public Exception BuildException { get; set; }
    }
    public class VideoClientBuiltResponseEvent : BroadcastEvent<VideoClientBuiltResponsePayload> { }

    public class VideoClientKillRequestPayload {
        public IVideoClient VideoClient { get; set; }

        public bool KillImmediatly { get; set; }
    }

    public class VideoClientKillRequestEvent : BroadcastEvent<VideoClientKillRequestPayload> { }
}
