/*
 * Turns VideoClient streaming callbacks into the app's own video events. When a client is
 * attached, the class hooks its frame, raw H.264 and status events, and it unhooks the same three
 * on detach. MJPEG frames and H.264 buffers are wrapped in IVideoData objects and raised through
 * DataReceived. A status change raises StreamStarted only when the client reports Playing.
 */
using System;
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.UI.Core.Video;
using Lantedor.Mobile.UI.Core.Video.H264;
using Lantedor.Mobile.UI.Core.Video.MJPEG;
using Lantedor.Mobile.Video.Interfaces;
using Application = Xamarin.Forms.Application;

namespace Lantedor.Mobile.Video.VideoClientImplementations
{
    /// <summary>
    /// Adds no fields, and every event it raises is driven by handlers attached in
    /// SubscribeToVideoClient.
    /// </summary>
    internal class VideoClientStreamImp : VideoClientImpBase, IVideoClientStreamImp
    {
        #region IVideoStream Delegate/Events

        /// <summary>
        /// Event raised when data is received from the video stream
        /// </summary>
        public event EventHandler<IVideoData> DataReceived;

        /// <summary>
        /// Event raised when the video stream has started
        /// </summary>
        public event EventHandler StreamStarted;

        #endregion

        #region Constructors

        public VideoClientStreamImp(IEventAggregator eventAggregator)
            : base(eventAggregator)
        {
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Subscribe to the VideoClient for video streaming.
        /// </summary>
        /// <param name="videoClient">Video client to subscribe to.</param>
        protected override void SubscribeToVideoClient(Media.Gateway.Client.Interfaces.IVideoClient videoClient)
        {
            // The base subscription runs first, and UnsubscribeFromVideoClient mirrors the same
            // order, so base handling and stream handling attach and detach together.
            base.SubscribeToVideoClient(videoClient);

            //Video streaming events
            videoClient.StreamingStatusChanged += OnVideoClientStreamingStatusChanged;
            videoClient.FrameReceived += OnPlayerFrameReceived;
            videoClient.RawH264Received += OnPlayerRawH264Received;
        }

        /// <summary>
        /// Unsubscribe to the VideoClient for video streaming.
        /// </summary>
        /// <param name="videoClient">Video client to unsubscribe from.</param>
        protected override void UnsubscribeFromVideoClient(Media.Gateway.Client.Interfaces.IVideoClient videoClient)
        {
            base.UnsubscribeFromVideoClient(videoClient);

            //Video streaming events
            videoClient.StreamingStatusChanged -= OnVideoClientStreamingStatusChanged;
            videoClient.FrameReceived -= OnPlayerFrameReceived;
            // Removes exactly the handlers added in SubscribeToVideoClient, so a detached client
            // stops raising DataReceived or StreamStarted through this object.
            videoClient.RawH264Received -= OnPlayerRawH264Received;
        }

        #endregion

        #region Private Methods

        private void OnPlayerFrameReceived(object sender, Media.Gateway.Client.Common.FrameEventArgs e)
        {
            // Each received frame becomes a new MJPEGVideoData built from the frame's Data.
            DataReceived?.Invoke(this, new MJPEGVideoData(e.Data));
        }

        private void OnPlayerRawH264Received(object sender, Media.Gateway.Client.Args.ReceiveRawH264Args e)
        {
            var videoData = new H264VideoData(e.Data);

            // SPS and PPS positions are copied only when FrameInfo supplies them. A buffer without
            // them is still raised, with those positions left unset.
            if (e.FrameInfo?.Sps != null)
            {
                // Offset and Size are copied one field at a time into a new NALPosition.
                videoData.SPSPosition = new NALPosition() { Offset = e.FrameInfo.Sps.Offset, Size = e.FrameInfo.Sps.Size };
            }
            if (e.FrameInfo?.Pps != null)
            {
                videoData.PPSPosition = new NALPosition() { Offset = e.FrameInfo.Pps.Offset, Size = e.FrameInfo.Pps.Size };
            }

            DataReceived?.Invoke(this, videoData);
        }

        private void OnVideoClientStreamingStatusChanged(object sender, EventArgs e)
        {
            // Reads the status from the stored VideoClient rather than from sender. Any status
            // other than Playing, or a null client or Info, raises nothing.
            if (VideoClient?.Info?.StreamingStatus == Media.Gateway.Client.Common.StreamingConnectionStatus.Playing)
            {
                // Passes null as the EventArgs, so handlers must not rely on a non-null argument.
                StreamStarted?.Invoke(this, null);
            }
        }

        #endregion
    }
}
