/*
 * Maps an alarm event type name to an Icons value for display. The binding entry point accepts
 * only string values and passes them to a public static string-to-icon mapping.
 * EventTypeToIconStringConverter calls that same mapping, so both converters give the same icon
 * for a name. The mapping is one switch of exact names grouped by category, with Icons.Alarms for
 * every name not listed.
 */
using Lantedor.Enums;
using Lantedor.Mobile.Core.Converter;
using System;
using System.Globalization;

namespace Lantedor.Mobile.Windows.Controls.Converters
{
    /// <summary>
    /// Converts an alarm event to its representing icon.
    /// </summary>
    public sealed class EventTypeToIconConverter : OneWayValueConverter
    {
        #region Publics

        /// <inheritdoc/>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Convert(s) binds to the static string overload below, not to this method, because
            // the argument count differs. The cast to object boxes the Icons result so the
            // conditional has a common type with null. A null or non-string value therefore yields
            // null, not the Alarms fallback.
            return value is string s ? (object)Convert(s) : null;
        }


        #endregion

        #region Statics

        /// <summary>
        /// Converts the event type to an Icon enum.
        /// </summary>
        /// <param name="eventType">Type of the event.</param>
        public static Icons Convert(string eventType)
        {
            // Matching is exact and case-sensitive, so a name that differs only in case or has
            // extra spaces falls through to the default. Each run of case labels shares the return
            // statement that follows it.
            switch (eventType)
            {
                // The door events have no return of their own and fall through into the access
                // group below. Every name from here down to AreaMaxOccupancyReached yields
                // Icons.Access.
                case "DoorScheduledLock":
                case "DoorManuallyUnlocked":
                case "DoorForcedOpen":
                case "DoorScheduledUnlock":
                case "DoorUnlock":
                case "DoorLock":
                case "DoorMaintenanceOn":
                case "DoorMaintenanceOff":
                case "DoorClose":
                case "DoorOpenWhileLockSecure":
                case "DoorNoEntryDetected":
                case "DoorEntryAssumed":
                case "DoorEntryDetected":
                case "DoorOpen":
                case "DoorOpenedForTooLong":
                case "DoorPullStationActivated":
                case "DoorPullStationNormal":
                case "DoorRexOn":
                case "DoorRexOff":
                case "DoorSupervisorInAccessRule":
                case "DoorSupervisorInUnlockingSchedule":
                case "DoorTamper":
                case "DoorWarningUnitOffline":
                case "AreaSasDoorWithNoSensorConfigured":
                // Access Manager
                case "AccessUnknownCredential":
                case "AccessGranted":
                case "AccessAbsentSupervisor":
                case "AccessAntipassbackViolation":
                case "AccessExpiredCredential":
                case "AccessCardAndPINTimeout":
                case "AccessDeniedByAccessRule":
                case "AccessEscortNotSupported":
                case "AccessInactiveCredential":
                case "AccessInactivePerson":
                case "AccessInsufficientPrivileges":
                case "AccessInvalidPin":
                case "AccessLostCredential":
                case "AccessNoAccessRuleAssigned":
                case "AccessOutOfSchedule":
                case "AccessRefused":
                case "AccessSecondCardholderRequired":
                case "AccessStolenCredential":
                case "AccessUnassignedCredential":
                case "AccessValidCardInactivePIN":
                case "AccessValidCardInvalidPin":
                case "AreaSasFreeAccessWarning":
                case "CompanionVisitorDenied":
                case "AccessEscortRequired":
                case "AreaMaxOccupancyReached":
                    return Icons.Access;
                
                // Names starting with Cardholder get Icons.Person, apart from the Access-prefixed
                // names above.
                case "CardholderAccessGranted":
                case "CardholderAccessRefused":
                case "CardholderAntipassback":
                case "CardholderDuressPinEntered":
                case "CardholderEntryAssumed":
                case "CardholderEntryDetected":
                case "CardholderInactive":
                case "CardholderNoEntryDetected":
                case "CardholderWalkthrough":
                    return Icons.Person;

                // Bookmarks added from live and from playback both get the filled bookmark icon.
                case "CameraPlaybackBookmarkAdded":
                case "CameraLiveBookmarkAdded":
                    return Icons.BookmarkFilled;

                // The motion event and its on and off transitions share one icon.
                case "CameraMotion":
                case "CameraMotionOn":
                case "CameraMotionOff":
                    return Icons.Motion;

                // Starts and stops of archiving share the Recording icon whatever triggered them,
                // so the icon alone does not tell a start from a stop.
                case "ArchivingStartedOnMotionEvent":
                case "ArchivingStoppedOnMotionEvent":
                case "ArchivingStartedAutomatically":
                case "ArchivingStoppedAutomatically":
                case "ArchivingStartedByAlarm":
                case "ArchivingStoppedByAlarm":
                case "ArchivingStartedByExternalSource":
                case "ArchivingStoppedByExternalSource":
                case "ArchivingStartedManually":
                case "ArchivingStoppedManually":
                    return Icons.Recording;

                // Every video analytics name, including VideoAnalyticsUndefined and the Off
                // variants, maps to the camera icon.
                case "VideoAnalyticsObjectCrossedLine":
                case "VideoAnalyticsAdaptiveMotion":
                case "VideoAnalyticsAudioAlarm":
                case "VideoAnalyticsCrowdDetected":
                case "VideoAnalyticsDirectionAlarm":
                case "VideoAnalyticsFaceDetected":
                case "VideoAnalyticsFaceRecognized":
                case "VideoAnalyticsHeatMapChanged":
                case "VideoAnalyticsLicensePlateInSight":
                case "VideoAnalyticsLicensePlateOutofSight":
                case "VideoAnalyticsLicensePlateReading":
                case "VideoAnalyticsObjectConditionChange":
                case "VideoAnalyticsObjectCountChanged":
                case "VideoAnalyticsObjectCountReached":
                case "VideoAnalyticsObjectDirectionChanged":
                case "VideoAnalyticsObjectDetected":
                case "VideoAnalyticsObjectEntered":
                case "VideoAnalyticsObjectExited":
                case "VideoAnalyticsObjectFall":
                case "VideoAnalyticsObjectFollowingRoute":
                case "VideoAnalyticsObjectInField":
                case "VideoAnalyticsObjectLeft":
                case "VideoAnalyticsObjectLoitering":
                case "VideoAnalyticsObjectMerged":
                case "VideoAnalyticsObjectRemoved":
                case "VideoAnalyticsObjectRun":
                case "VideoAnalyticsObjectSlide":
                case "VideoAnalyticsObjectStopped":
                case "VideoAnalyticsObjectSplit":
                case "VideoAnalyticsObjectVelocityChanged":
                case "VideoAnalyticsTailgating":
                case "VideoAnalyticsTampering":
                case "VideoAnalyticsTamperingOff":
                case "VideoAnalyticsTemperatureDetectionOff":
                case "VideoAnalyticsTemperatureDetectionOn":
                case "VideoAnalyticsUndefined":
                    return Icons.Camera;
                // Any name not listed, including null, gets the generic alarms icon. A new event
                // type must be placed among the labels of the group whose icon it should show.
                default:
                    return Icons.Alarms;
            }
        }

        #endregion
    }
}
