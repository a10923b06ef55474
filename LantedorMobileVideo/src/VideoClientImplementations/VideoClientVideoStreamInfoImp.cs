/*
 * Keeps a concurrent table of display strings describing one video client's stream and raises
 * InfoChanged with the key that was touched. The overrides hook the client's frame, raw H.264,
 * speed, state and streaming-status events, then seed the table at once instead of waiting for the
 * first event. The status, state and speed handlers raise InfoChanged even when no value is
 * available. The frame path announces frame rate and bit rate on every call that has a value, but
 * announces format, usage and reception delay only when their text changes. Readers get one value
 * or a snapshot copy.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Video.Helpers;
using Lantedor.Mobile.Video.Interfaces;
using Lantedor.Mobile.Windows.Controls.Helpers;
using Lantedor.Media.Gateway.Client;
using Lantedor.Media.Gateway.Client.Args;
using Lantedor.Media.Gateway.Client.Common;
using Lantedor.Media.Gateway.Client.Interfaces;

namespace Lantedor.Mobile.Video.VideoClientImplementations
{
    internal class VideoClientVideoStreamInfoImp : VideoClientImpBase, IVideoClientStreamInfoImp, IVideoStreamInfo
    {
        public event EventHandler<StreamInfoKey> InfoChanged;

        /// <summary>
        /// ConcurrentDictionary lets event handlers write while GetInfo and GetAllInformations read
        /// without an explicit lock.
        /// </summary>
        private readonly ConcurrentDictionary<StreamInfoKey, string> _streamInformations = new ConcurrentDictionary<StreamInfoKey, string>();

        public VideoClientVideoStreamInfoImp(IEventAggregator eventAggregator) : base(eventAggregator)
        {
        }

        #region IStreamInfo

        public string GetInfo(StreamInfoKey streamInfoKey)
        {
            // Returns null when the key has no entry yet, because TryGetValue leaves the out value
            // at its default.
            _streamInformations.TryGetValue(streamInfoKey, out var value);
            return value;
        }

        public IDictionary<StreamInfoKey, string> GetAllInformations()
        {
            // Copies into a plain Dictionary, so later updates do not change what the caller
            // holds.
            return new Dictionary<StreamInfoKey, string>(_streamInformations);
        }

        #endregion

        #region Overrides

        protected override void SubscribeToVideoClient(IVideoClient videoClient)
        {
            base.SubscribeToVideoClient(videoClient);

            if (videoClient != null)
            {
                videoClient.FrameReceived += OnPlayerFrameReceived;
                videoClient.RawH264Received += OnPlayerRawH264Received;
                videoClient.SpeedChanged += OnPlayerSpeedChanged;
                videoClient.StateChanged += OnPlayerStateChanged;
                videoClient.StreamingStatusChanged += OnPlayerStreamingStatusChanged;
            }

            // These calls run even when videoClient is null, so listeners get InfoChanged for
            // status, state and speed. Entries stored earlier remain, because nothing here removes
            // them.
            OnPlayerStreamingStatusChanged(this, null);
            OnPlayerStateChanged(this, null);
            OnPlayerSpeedChanged(this, null);

            // Fills frame rate, bit rate, format, usage and delay from the current Info before any
            // frame arrives.
            UpdateFrameInfo();
        }

        protected override void UnsubscribeFromVideoClient(IVideoClient videoClient)
        {
            base.UnsubscribeFromVideoClient(videoClient);

            if (videoClient != null)
            {
                // Removes the same five handlers that were added on subscribe. Stored strings stay
                // in the table after detaching.
                videoClient.FrameReceived -= OnPlayerFrameReceived;
                videoClient.RawH264Received -= OnPlayerRawH264Received;
                videoClient.SpeedChanged -= OnPlayerSpeedChanged;
                videoClient.StateChanged -= OnPlayerStateChanged;
                videoClient.StreamingStatusChanged -= OnPlayerStreamingStatusChanged;
            }
        }

        #endregion

        private void OnPlayerStreamingStatusChanged(object sender, EventArgs e)
        {
            // A null client, Info or status leaves the previous entry in place, but the event
            // below still fires for StreamingStatus.
            var streamStatus = VideoClient?.Info?.StreamingStatus;

            if (streamStatus != null)
            {
                string streamStatusValue = VideoHelper.GetStreamingStatus(streamStatus.Value);
                _streamInformations.AddOrUpdate(StreamInfoKey.StreamingStatus, streamStatusValue, (key, oldValue) => streamStatusValue);
            }

            InfoChanged?.Invoke(this, StreamInfoKey.StreamingStatus);
        }

        private void OnPlayerStateChanged(object sender, EventArgs e)
        {
            var state = VideoClient?.Info?.State;

            if (state != null)
            {
                string stateValue = VideoHelper.GetPlayerState(state.Value);
                _streamInformations.AddOrUpdate(StreamInfoKey.State, stateValue, (key, oldValue) => stateValue);
            }

            InfoChanged?.Invoke(this, StreamInfoKey.State);
        }

        private void OnPlayerSpeedChanged(object sender, EventArgs e)
        {
            var speed = VideoClient?.Info?.PlaySpeed;

            if (speed.HasValue)
            {
                // A speed of 0.5 becomes "0.5x". Interpolation uses the current culture, so the
                // decimal separator can differ.
                string speedValue = $"{speed}x";
                _streamInformations.AddOrUpdate(StreamInfoKey.Speed, speedValue, (key, oldValue) => speedValue);
            }

            InfoChanged?.Invoke(this, StreamInfoKey.Speed);
        }

        private void OnPlayerRawH264Received(object sender, ReceiveRawH264Args e)
        {
            UpdateFrameInfo();
        }

        private void OnPlayerFrameReceived(object sender, FrameEventArgs e)
        {
            UpdateFrameInfo();
        }

        private void UpdateFrameInfo()
        {
            // Frame rate and bit rate are rewritten and announced on every call that has a value,
            // which means once per received frame even when unchanged.
            var frameRate = VideoClient?.Info?.FrameRate;

            if (frameRate != null)
            {
                string frameRateValue = $"{frameRate} fps";
                _streamInformations.AddOrUpdate(StreamInfoKey.FrameRate, frameRateValue, (key, oldValue) => frameRateValue);
                InfoChanged?.Invoke(this, StreamInfoKey.FrameRate);
            }

            var bitRate = VideoClient?.Info?.BitRate;

            if (bitRate != null)
            {
                string bitRateValue = StringHelper.GetSmartBitRate(bitRate.Value);
                _streamInformations.AddOrUpdate(StreamInfoKey.BitRate, bitRateValue, (key, oldValue) => bitRateValue);
                InfoChanged?.Invoke(this, StreamInfoKey.BitRate);
            }

            var videoFormat = VideoClient?.Info?.CurrentVideoFormat;

            if (videoFormat != null)
            {
                // Enum.GetName returns the member's name, or null for a value outside the enum.
                string videoFormatName = Enum.GetName(typeof(SupportedVideoFormat), videoFormat.Value);

                // Only changed text is stored and announced, so a format change raises InfoChanged
                // once instead of on every frame.
                if (!_streamInformations.ContainsKey(StreamInfoKey.VideoFormat) || videoFormatName != _streamInformations[StreamInfoKey.VideoFormat])
                {
                    _streamInformations.AddOrUpdate(StreamInfoKey.VideoFormat, videoFormatName, (key, oldValue) => videoFormatName);
                    InfoChanged?.Invoke(this, StreamInfoKey.VideoFormat);
                }
            }

            var streamUsage = VideoClient?.Info?.Usage;

            if (streamUsage != null)
            {
                string streamUsageName = Enum.GetName(typeof(StreamUsage), streamUsage.Value);

                if (!_streamInformations.ContainsKey(StreamInfoKey.StreamUsage) || streamUsageName != _streamInformations[StreamInfoKey.StreamUsage])
                {
                    _streamInformations.AddOrUpdate(StreamInfoKey.StreamUsage, streamUsageName, (key, oldValue) => streamUsageName);
                    InfoChanged?.Invoke(this, StreamInfoKey.StreamUsage);
                }
            }

            // Reception delay is tracked only when the client is the concrete VideoClient on a
            // MobileTransportClient. Other clients never get this key.
            if (VideoClient is VideoClient rclient && rclient.TransportClient is Client.Video.MobileTransportClient mtp)
            {
                // The raw delay is divided by 1000 and turned into text with no unit, so 1500
                // becomes "1.5" using the current culture's decimal separator.
                string receptionDelay = (mtp.ReceptionDelay / 1000D).ToString();

                if (!_streamInformations.ContainsKey(StreamInfoKey.ReceptionDelay) || receptionDelay != _streamInformations[StreamInfoKey.ReceptionDelay])
                {
                    _streamInformations.AddOrUpdate(StreamInfoKey.ReceptionDelay, receptionDelay, (key, oldValue) => receptionDelay);
                    InfoChanged?.Invoke(this, StreamInfoKey.ReceptionDelay);
                }
            }
        }
    }
}
