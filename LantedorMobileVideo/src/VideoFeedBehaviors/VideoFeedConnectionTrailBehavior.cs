/*
 * Writes an activity trail entry when an attached video feed reports that its connection did not
 * succeed. Attaching subscribes to the feed's playback error event, and detaching removes that
 * subscription. Each qualifying error builds an activity from the feed's source id and live state,
 * plus the client's user id and registration data. The activity is sent through the local system
 * configuration entity without waiting for the result.
 */
using System;
using System.Collections.Generic;
using Lantedor.Mobile.Core.Behaviors;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Video.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Enumerations;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using static Lantedor.Sdk.Rest.Client.Client.Model.SystemConfigurationEntity;
using Lantedor.Mobile.Core;
using Lantedor.Resources;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.VideoFeedBehaviors
{
    /// <summary>
    /// Logs trial of failed video request activity into the system
    /// </summary>
    public class VideoFeedConnectionTrailBehavior : BehaviorBase<IVideoFeed>
    {
        /// <summary>
        /// Supplies the user id, the app version, the device name and the system configuration
        /// entity used for sending.
        /// </summary>
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenter;

        /// <inheritdoc />
        public VideoFeedConnectionTrailBehavior(IWorkspaceSecurityCenterClient workspaceSecurityCenterClient)
        {
            _workspaceSecurityCenter = workspaceSecurityCenterClient;
        }

        /// <inheritdoc />
        protected override void OnAttachTo(IVideoFeed videoFeed, bool fromActivation)
        {
            videoFeed.PlaybackErrorReceived += LogConnectionTrail;
        }

        /// <inheritdoc />
        protected override void OnDetachFrom(IVideoFeed videoFeed, bool fromDeactivation)
        {
            videoFeed.PlaybackErrorReceived -= LogConnectionTrail;
        }

        private void LogConnectionTrail(object sender, VideoStreamingError streamError)
        {
            // Every other streaming error is ignored, so one entry is written for each
            // ConnectionNotSuccessful event received.
            if (streamError != VideoStreamingError.ConnectionNotSuccessful)
            {
                return;
            }

            // ImpactedEntity is the source id of the feed this behavior is attached to, read at
            // the moment the error arrives.
            var activity = new NewActivityTrail
            {
                ActivityType = KnownActivityTypes.VideoRequestNotSuccessful,
                AppType = "MobileClient",
                ImpactedEntity = AssociatedObject.VideoSourceId,
                Initiator = _workspaceSecurityCenter.IdentityClaims.UserId,
                AppVersion = _workspaceSecurityCenter.RegistrationInfo.AppVersion,
                MachineName = _workspaceSecurityCenter.RegistrationInfo.DeviceName,
                TemplateId = -1,
            };

            var parameters = new List<IActivityTrailParameter>();
            // The localized template gets "Live" or "Playback" as its first format argument,
            // chosen from the feed's IsLive when the error arrives.
            parameters.Add(new ActivityTrailParameter
            {
                Value = string.Format(ResourcesProvider.GetString("STE_LABEL_VIDEO_DID_NOT_SUCCEED"), AssociatedObject.IsLive ? "Live" : "Playback"),
                KeepCurrentFormat = false
            });

            activity.Parameters = parameters;
            var config = _workspaceSecurityCenter.CreateLocalEntity<SystemConfigurationEntity>(Guids.SystemConfiguration);
            // The send is fire-and-forget and failures are only traced. The completion callback
            // disposes both the activity and the configuration entity, so neither may be used
            // after this call.
            config.SendActivityTrailsAsync(activity)
                .OnException(exc => Application.Current.Trace("Exception while sending Connection Not Succesful acivity trail", exc))
                .OnCompletion(() =>
                {
                    activity?.Dispose();
                    config?.Dispose();
                })
                .FireAndForget();
        }
    }
}
