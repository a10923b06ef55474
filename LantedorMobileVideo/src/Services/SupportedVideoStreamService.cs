/*
 * Reads the mobile video settings for the current session and publishes them as default stream
 * usages, highest video qualities and a list of allowed compressions. InitializeAsync first loads
 * a MobileVideoConfig from the mobile video feature's JSON, then derives every published value
 * from that config, the client's advanced settings, its REST version and its H.264 feature flag.
 * The config is kept in _videoConfig, which the update steps read and which may stay null if
 * loading fails. Each public value keeps its default until InitializeAsync has completed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Interface.Configuration;
using Lantedor.Mobile.Interfaces;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.UI.Core.Video;
using Lantedor.Mobile.Video.Helpers;
using Lantedor.Mobile.Video.Interfaces;
using Lantedor.Sdk.Rest.Client.Role.Config;
using Newtonsoft.Json;

namespace Lantedor.Mobile.Video.Services
{
    internal class SupportedVideoStreamService : ISupportedVideoStreamService
    {
        internal const string DefaultStreamUsageKey     = "defaultstreamusage";
        internal const string AllowMjpegKey             = "allowmjpeg";
        internal const string BetaH264AdvancedSettingsKey = "betah264";

        // notice the difference with VideoUser's settings default (Optimal)
        const VideoStreamUsage FallbackVideoStreamUsage = VideoStreamUsage.Live;

        readonly IWorkspaceSecurityCenterClient _scClient;
        /// <summary>
        /// Clients whose REST version is below 2.3 take the advanced-settings path in
        /// UpdateDefaultStreamUsage instead of the role config.
        /// </summary>
        readonly Version                        _510restVersion = new Version(2, 3);
        /// <summary>
        /// Stays null until the role feature has been read and deserialized; Dispose sets it back
        /// to null.
        /// </summary>
        MobileVideoConfig                       _videoConfig;

        public VideoStreamUsage DefaultWiFiVideoStreamUsage { get; private set; } = FallbackVideoStreamUsage;

        public VideoStreamUsage DefaultCellularVideoStreamUsage { get; private set; } = FallbackVideoStreamUsage;

        public VideoQuality WifiHighestVideoQuality { get; private set; }

        public VideoQuality CellularHighestVideoQuality { get; private set; }

        /// <summary>
        /// ToList builds a new list on every read, so callers get a copy and cannot change the
        /// service's own list.
        /// </summary>
        public IList<VideoCompression> SupportedVideoFormats => _supportedFormats.ToList();

        readonly IList<VideoCompression> _supportedFormats = new List<VideoCompression>();


        public SupportedVideoStreamService(IWorkspaceSecurityCenterClient scClient)
        {
            _scClient = scClient;
        }

        /// <summary>
        /// Due to a bug in DryIoc with singletons, synchronous calls to this->InitAsync() cause a deadlock that causes the application to crash.
        /// </summary>
        public async Task InitializeAsync()
        {
            // The three updates run only after the config fetch has finished, and in this order,
            // because the stream usage and format steps read _videoConfig.
            // UpdateVideoConfigFromRole catches its own exceptions, so the continuation also runs
            // when loading fails, with _videoConfig left null.
            await UpdateVideoConfigFromRole()
                .ContinueWith(x =>
                {
                    UpdateDefaultStreamUsage();
                    UpdateSupportedVideoFormatsFromSettings();
                    UpdateHighestVideoQuality();
                }, TaskContinuationOptions.ExecuteSynchronously);
        }

        public bool IsFormatSupported(VideoCompression videoFormat)
        {
            // Each call copies the list through SupportedVideoFormats before searching it.
            return SupportedVideoFormats.Contains(videoFormat);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                _supportedFormats?.Clear();
                _videoConfig             = null;
            }
        }

        void UpdateHighestVideoQuality()
        {
            try
            {
                // If _videoConfig is null, this access throws and the catch below traces it, so
                // both qualities keep their previous values; an unparsable string leaves only that
                // one quality unchanged.
                if (Enum.TryParse(_videoConfig.WifiConfig.Quality, out VideoQuality videoQuality))
                {
                    WifiHighestVideoQuality = videoQuality;
                }

                if (Enum.TryParse(_videoConfig.CellularConfig.Quality, out VideoQuality cellVideoQuality))
                {
                    CellularHighestVideoQuality = cellVideoQuality;
                }
            }
            catch (Exception exception)
            {
                Xamarin.Forms.Application.Current.Trace("Exception while trying to update highest video quality values", exception);
            }
        }

        async Task UpdateVideoConfigFromRole()
        {
            try
            {
                Feature videoSetting = await _scClient.FeatureManager.GetFeature(KnownFeatures.MobileVideoId);
                // SpecificConfig holds the feature's JSON; on any failure the previous
                // _videoConfig is kept, which is null on first use.
                _videoConfig = JsonConvert.DeserializeObject<MobileVideoConfig>(videoSetting.SpecificConfig);
            }
            catch (Exception exception)
            {
                Xamarin.Forms.Application.Current.Trace("Exception while trying to update video settings from role", exception);
            }
        }

        void UpdateSupportedVideoFormatsFromSettings()
        {
            _supportedFormats.Clear();

            bool advancedSettingsBetaH264Support = false;
            // If the client or its AdvancedSettings is null, the call is skipped and the flag
            // stays false.
            _scClient?.AdvancedSettings?.TryGetValue(BetaH264AdvancedSettingsKey, out advancedSettingsBetaH264Support);

            bool clientRolesH264Support = _scClient?.FeatureManager?.IsEnabled(KnownFeatures.H264SupportAsOfV5_10_1Id) ?? false;

            // H.264 is offered when either the role feature or the beta advanced setting enables
            // it.
            if (clientRolesH264Support || advancedSettingsBetaH264Support)
            {
                _supportedFormats.Add(VideoCompression.H264);
            }

            bool defaultVideoFormat = !clientRolesH264Support && !advancedSettingsBetaH264Support;

            if (defaultVideoFormat)
            {
                // defaults to video support just in case, cause m-jpeg used to be the only setting avail
                _supportedFormats.Add(VideoCompression.MJPEG);
            }
            else
            {
                // The role's AllowMJpeg decides MJPEG only when H.264 came from the role and the
                // config loaded. Otherwise the "allowmjpeg" advanced setting decides, and a
                // missing key means H.264 only. Example: role off, beta on, no "allowmjpeg" key
                // gives [H264]; role on, AllowMJpeg true gives [H264, MJPEG].
                bool hasSettingConfigSet = clientRolesH264Support && _videoConfig != null;
                if (hasSettingConfigSet)
                {
                    if (_videoConfig.AllowMJpeg)
                    {
                        _supportedFormats.Add(VideoCompression.MJPEG);
                    }
                }
                else if (_scClient.AdvancedSettings.TryGetValue(AllowMjpegKey, out bool allowMjpeg))
                {
                    if (allowMjpeg)
                    {
                        _supportedFormats.Add(VideoCompression.MJPEG);
                    }
                }
            }
        }

        void UpdateDefaultStreamUsage()
        {
            // Old REST versions, or a config that failed to load, fall back to one
            // advanced-settings value applied to both Wi-Fi and cellular; if that key is missing
            // or unparsable, both usages stay at Live.
            if (_scClient.RestVersion < _510restVersion || _videoConfig == null)
            {
                if (_scClient.AdvancedSettings != null && _scClient.AdvancedSettings.TryGetValue(DefaultStreamUsageKey, out string sValue))
                {
                    if (Enum.TryParse(sValue, out VideoStreamUsage enumResult))
                    {
                        // The parsed enum is passed as its int value, with Live as the fallback
                        // argument.
                        DefaultWiFiVideoStreamUsage = DefaultCellularVideoStreamUsage = VideoStreamUsageConvert.From((int)enumResult, VideoStreamUsage.Live);
                    }
                }
            }
            else
            {
                // Wi-Fi and cellular usages are set independently from the role config, each with
                // Live as the fallback argument.
                DefaultWiFiVideoStreamUsage     = VideoStreamUsageConvert.From(_videoConfig.WifiStreamUsage, VideoStreamUsage.Live);
                DefaultCellularVideoStreamUsage = VideoStreamUsageConvert.From(_videoConfig.CellularStreamUsage, VideoStreamUsage.Live);
            }
        }
    }
}
