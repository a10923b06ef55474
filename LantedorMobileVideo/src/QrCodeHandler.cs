/*
 * Links the display-video QR command to navigation. Initialize stores the container and registers
 * a handler with the QR scanning service; that handler later parses the scanned parameters and
 * opens the video player page. The container is shared static state, and it is set before the
 * handler is registered, so each handler call can resolve services from it.
 */
using System;
using System.Collections.Generic;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Video.Pages.ViewModels;
using DryIoc;
using Lantedor.Mobile.Video.Data;
using static Lantedor.Mobile.Video.Pages.Pages;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Mobile.Video
{
    /// <summary>
    /// Handler for the QR Commands that are related to the module.
    /// </summary>
    public static class QrCodeHandler
    {
        /// <summary>
        /// Set by Initialize. A second call replaces it and registers the handler again with
        /// whatever scanning service the new container holds.
        /// </summary>
        private static IContainer _container;

        /// <summary>
        /// Initialize the QR Code Handler
        /// </summary>
        /// <param name="container">The dryioc container</param>
        public static void Initialize(IContainer container)
        {
            _container = container;
            var qrScanningService = GetService<IQrScanningService>();
            if (qrScanningService == null)
            {
                return;
            }

            qrScanningService.Register(QrCodeCommands.DisplayVideo, OnQrCommandDisplayVideoHandler);
        }

        /// <summary>
        /// Returns null for a service the container does not hold; callers null-check the result
        /// before use.
        /// </summary>
        private static TService GetService<TService>()
        {
            return _container.Resolve<TService>(IfUnresolved.ReturnDefault);
        }

        /// <summary>
        /// Only version 1 with at least one parameter is accepted. Any other version, or an empty
        /// list, returns false, so the command counts as not handled.
        /// </summary>
        private static bool OnQrCommandDisplayVideoHandler(Guid commandId, int version, List<string> parameters)
        {
            var handled = false;
            if (version == 1 && parameters.Count >= 1)
            {
                // A first parameter that does not parse as a GUID also returns false.
                if (Guid.TryParse(parameters[0], out Guid cameraId))
                {
                    // Default behavior is to start camera live
                    var navigationParameters = new VideoPlayer.Parameters
                    {
                        CameraId = cameraId
                    };
                    var playbackState = new VideoPlaybackState { IsLive = true, IsPlaying = true };

                    // Play from START
                    if (parameters.Count > 1 && long.TryParse(parameters[1], out var playbackTime))
                    {
                        // Reached only when a second parameter parses as a long, which is then
                        // used as UTC ticks for a playback start. For example, ["<camera guid>",
                        // "abc"] fails the parse, and the camera still opens live and playing. A
                        // negative value, or one above DateTime.MaxValue.Ticks, makes the DateTime
                        // constructor throw.
                        playbackState.IsLive = false;
                        playbackState.Time = new System.DateTime(playbackTime, DateTimeKind.Utc);
                    }
                    
                    navigationParameters.VideoPlaybackState = playbackState;

                    var navigationService = GetService<INavigationService>();
                    if (navigationService != null)
                    {
                        navigationService.NavigateAsync(Pages.Pages.VideoPlayer.Id, navigationParameters, animated:true)
                            .FireAndForget();
                    }

                    // This is set even when no navigation service resolved and when the
                    // navigation, which is not awaited, later fails. A valid camera id therefore
                    // always counts as handled.
                    handled = true;
                }
            }

            return handled;
        }
    }
}
