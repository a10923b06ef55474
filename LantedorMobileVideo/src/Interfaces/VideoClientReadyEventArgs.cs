/*
 * Internal event data that pairs a player identifier with the video client prepared for it. Both
 * values are set in the constructor and are read-only after that.
 */
using Lantedor.Mobile.Video.Data;
using Lantedor.Media.Gateway.Client.Interfaces;
using System;

namespace Lantedor.Mobile.Video.Interfaces
{
    internal class VideoClientReadyEventArgs : EventArgs
    {
        public PlayerId PlayerId { get; }

        public IVideoClient VideoClient { get; }

        public VideoClientReadyEventArgs(PlayerId id, IVideoClient videoClient)
        {
            PlayerId = id;
            VideoClient = videoClient;
        }
    }
}
