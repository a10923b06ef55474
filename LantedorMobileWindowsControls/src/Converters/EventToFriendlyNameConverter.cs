/*
 * Turns an event, or a raw event-type string, into a display name for the UI. A data binding calls
 * the instance Convert override, which accepts either an EventBase or a string and hands off to
 * the two static Convert overloads. Code outside bindings can call those overloads directly. The
 * EventBase overload takes the event's EventType and passes it to the string overload, where one
 * switch maps each known type to a resource key read through ResourcesProvider.GetString. The
 * class keeps no state, so every call is independent and the order of calls does not matter.
 */
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Converter;
using System;
using System.Globalization;
using Xamarin.Forms;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Event;

namespace Lantedor.Mobile.Windows.Controls.Converters
{
    /// <summary>
    /// Stateless binding converter. It only converts from event to text, since it derives from
    /// OneWayValueConverter and defines no reverse conversion here.
    /// </summary>
    public sealed class EventToFriendlyNameConverter : OneWayValueConverter
    {
        /// <summary>
        /// Binding entry point. The targetType, parameter and culture arguments are all ignored, so
        /// the text returned depends only on value and on whatever ResourcesProvider.GetString
        /// returns.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // EventBase is tested before string. A null value matches neither pattern, because a
            // type pattern never matches null, so a null value falls through to the empty-string
            // return below.
            if (value is EventBase evt)
            {
                return Convert(evt);
            }
            else if (value is string evtType)
            {
                // A bound string is treated as the event type itself. For example, "DoorOpen" is
                // resolved the same way as an event whose EventType is "DoorOpen".
                return Convert(evtType);
            }

            // Any other value, such as a number, an object of an unrelated type or null, shows as
            // blank text rather than its ToString output.
            return string.Empty;
        }

        /// <summary>
        /// Static helper for callers that hold an event object. For example, an event whose
        /// EventType is "DoorLock" goes to Convert("DoorLock"), which returns the text stored under
        /// STE_EVENT_TYPE_NAME_ENERGIZED.
        /// </summary>
        public static string Convert(EventBase evt)
        {
            // A null event gives an empty string. A non-null event with a null EventType gives
            // null, because the string overload returns its input unchanged when no case matches.
            return evt == null ? string.Empty : Convert(evt.EventType);
        }

        /// <summary>
        /// Maps one event-type name to display text. The match is exact: the switch compares
        /// strings ordinally and is case-sensitive, so "doorlock" or "DoorLock " with a trailing
        /// space matches no case and is returned as given.
        /// </summary>
        public static string Convert(string evtType)
        {
            // A null evtType matches none of the case labels, so it reaches the default branch and
            // comes back as null.
            switch (evtType)
            {
                // Each case returns the string that ResourcesProvider.GetString yields for its
                // key. Keys use both the STE_ and STR_ prefixes, and several do not mirror the
                // event name, so copy them exactly when adding or changing a case.
                case "ManualAction": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_MANUALACTIONEXECUTE");
                // Alarm lifecycle events. Each of these types has its own key.
                case "AlarmTriggered": return ResourcesProvider.GetString("STR_MESSAGE_ALARM_TRIGGERED");
                case "AlarmAcknowledged": return ResourcesProvider.GetString("STR_MESSAGE_ALARMACKNOWLEDGED");
                case "AlarmAcknowledgedAlternate": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_ALARM_NACK");
                case "AlarmConditionCleared": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_ALARM_CONDITION_CLEARED");
                case "AlarmContextChanged": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_ALARM_CONTEXT_CHANGED");
                case "AlarmForciblyAcked": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_ALARM_FORCIBLY_CLEARED");
                case "AlarmInvestigating": return ResourcesProvider.GetString("STR_MESSAGE_ALARMUNDERINVESTIGATION");
                // Door events start here. Two pairs below share one key each: DoorForcedOpen and
                // DoorOpenWhileLockSecure both use STE_EVENT_TYPE_NAME_DOOROPENED_WHEN_LOCKED, so
                // these pairs show the same text.
                case "DoorScheduledLock": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_DOOR_SCHEDULED_LOCK");
                // A manual unlock is shown with the DOOR_FORCEOPEN text, not with a key of its
                // own.
                case "DoorManuallyUnlocked": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_DOOR_FORCEOPEN");
                case "DoorForcedOpen": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_DOOROPENED_WHEN_LOCKED");
                case "DoorScheduledUnlock": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_DOOR_SCHEDULED_UNLOCK");
                // DoorUnlock maps to the de-energized key and DoorLock to the energized key.
                // Swapping these two lines would swap the labels users see.
                case "DoorUnlock": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_DEENERGIZED");
                case "DoorLock": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_ENERGIZED");
                case "DoorMaintenanceOn": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_DOOR_MAINTENANCE_ON");
                case "DoorMaintenanceOff": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_DOOR_MAINTENANCE_OFF");
                case "DoorClose": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_DOOR_DOORCLOSE");
                case "DoorOpenWhileLockSecure": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_DOOROPENED_WHEN_LOCKED");
                // These three door entry types share their keys with the Cardholder types of the
                // same names further down, so both groups show the same text.
                case "DoorNoEntryDetected": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_NOENTRYDETECTED");
                case "DoorEntryAssumed": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_ENTRYASSUMED");
                case "DoorEntryDetected": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_ENTRYDETECTED");
                case "DoorOpen": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_DOOR_DOOROPEN");
                case "DoorOpenedForTooLong": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_DOOR_OPENEDFORTOOLONG");
                case "DoorPullStationActivated": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_DOOR_PULLSTATIONACTIVATE");
                case "DoorPullStationNormal": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_DOOR_PULLSTATIONNORMAL");
                case "DoorRexOn": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_DOOR_REX");
                case "DoorRexOff": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_DOOR_REX_OFF");
                case "DoorSupervisorInAccessRule": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_SUPERVISORIN_ACCESS_RULE");
                case "DoorSupervisorInUnlockingSchedule": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_SUPERVISORIN_UNLOCKING_SCHEDULE");
                case "DoorTamper": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_TAMPER");
                case "DoorWarningUnitOffline": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_DOOR_WARNING_UNITOFFLINE");
                // One Area warning sits among the door cases. Its place in the switch has no
                // effect, because each case compares exact strings and the order of cases does not
                // change the result.
                case "AreaSasDoorWithNoSensorConfigured": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_SAS_DOOR_NO_SENSOR_WARNING");
                // Access-point decisions start here. Both AccessGranted and
                // CardholderAccessGranted read STE_EVENT_TYPE_NAME_ACCESSGRANTED, and both
                // AccessRefused and CardholderAccessRefused read STR_ACCESS_DENIED.
                case "AccessUnknownCredential": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_UNKNOWNCREDENTIAL");
                case "AccessGranted": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_ACCESSGRANTED");
                case "AccessAbsentSupervisor": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_ACCESSPOINT_ABSENTSUPERVISOR");
                case "AccessAntipassbackViolation": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_ACCESSPOINT_ANTIPASSBACK");
                case "AccessExpiredCredential": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_EXPIREDCREDENTIAL");
                case "AccessCardAndPINTimeout": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_ACCESSPOINT_CARDANDPINTIMEOUT");
                case "AccessDeniedByAccessRule": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_ACCESSPOINT_INVALIDACCESSRULE");
                // This case returns fixed English text instead of a resource lookup, so its
                // wording stays the same whatever strings ResourcesProvider holds.
                case "AccessEscortNotSupported": return "Access denied: visitor escort not supported by this unit model";
                case "AccessInactiveCredential": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_INACTIVECREDENTIAL");
                case "AccessInactivePerson": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_INACTIVEPERSON");
                case "AccessInsufficientPrivileges": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_ACCESSPOINT_INSUFFICIENTPRIVILEGES");
                case "AccessInvalidPin": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_ACCESSPOINT_INVALIDPIN");
                case "AccessLostCredential": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_LOSTCREDENTIAL");
                case "AccessNoAccessRuleAssigned": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_ACCESSPOINT_NOACCESSRULEASSIGNED");
                case "AccessOutOfSchedule": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_ACCESSPOINT_OUTOFSCHEDULE");
                case "AccessRefused": return ResourcesProvider.GetString("STR_ACCESS_DENIED");
                case "AccessSecondCardholderRequired": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_ACCESSPOINT_CARDHOLDERREQUIRED");
                case "AccessStolenCredential": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_STOLENCREDENTIAL");
                case "AccessUnassignedCredential": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_UNASSIGNEDCREDENTIAL");
                case "AccessValidCardInactivePIN": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_ACCESSPOINT_VALIDCARDINACTIVEPIN");
                case "AccessValidCardInvalidPin": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_ACCESSPOINT_VALIDCARDINVALIDPIN");
                case "AreaSasFreeAccessWarning": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_SAS_FREEACCESS_WARNING");
                // This is also fixed English text with no resource key, like the escort case
                // above.
                case "CompanionVisitorDenied": return "Access denied: Companion was denied";
                case "AccessEscortRequired": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_ACCESSPOINT_ESCORTREQUIRED");
                // Maximum-occupancy events for an area use an access-point key.
                case "AreaMaxOccupancyReached": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_ACCESSPOINT_MAXOCCUPANCY");
                // Cardholder-scoped events. Several of them reuse keys that the door and access
                // cases already use, such as INACTIVEPERSON, ENTRYASSUMED, ENTRYDETECTED and
                // NOENTRYDETECTED.
                case "CardholderAccessGranted": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_ACCESSGRANTED");
                case "CardholderAccessRefused": return ResourcesProvider.GetString("STR_ACCESS_DENIED");
                case "CardholderAntipassback": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_ANTIPASSBACK");
                case "CardholderDuressPinEntered": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_DURESSPINENTERED");
                case "CardholderEntryAssumed": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_ENTRYASSUMED");
                case "CardholderEntryDetected": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_ENTRYDETECTED");
                case "CardholderInactive": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_INACTIVEPERSON");
                case "CardholderNoEntryDetected": return ResourcesProvider.GetString("STE_EVENT_TYPE_NAME_NOENTRYDETECTED");
                case "CardholderWalkthrough": return ResourcesProvider.GetString("STE_EVENT_CARDHOLDER_NAME_WALKTHROUGH");
                // Camera events start here. This group covers bookmarks, motion, transmission and
                // signal loss, and RTP packet loss. Their keys use the STE_EVENT_CAMERA_ prefix
                // rather than STE_EVENT_TYPE_NAME_.
                case "CameraPlaybackBookmarkAdded": return ResourcesProvider.GetString("STE_EVENT_CAMERA_NAME_PLAYBACKBOOKMARK");
                case "CameraEdgeRecordingCommandTimeout": return ResourcesProvider.GetString("STE_EVENT_CAMERA_EDGERECORDING_COMMAND_TIMEOUT");
                case "CameraEdgestorageFailure": return ResourcesProvider.GetString("STE_EVENT_CAMERA_EDGESTORAGE_FAILURE");
                case "CameraLiveBookmarkAdded": return ResourcesProvider.GetString("STE_EVENT_CAMERA_NAME_LIVEBOOKMARK");
                // CameraMotion has a key separate from the MotionOn and MotionOff pair that
                // follows it.
                case "CameraMotion": return ResourcesProvider.GetString("STE_EVENT_CAMERA_MOTION");
                case "CameraMotionOn": return ResourcesProvider.GetString("STE_EVENT_CAMERA_NAME_MOTIONON");
                case "CameraMotionOff": return ResourcesProvider.GetString("STE_EVENT_CAMERA_NAME_MOTIONOFF");
                case "ArchiveFileDeleted": return ResourcesProvider.GetString("STE_EVENT_CAMERA_ARCHIVEFILEDELETED");
                case "ArchivingQueueFull": return ResourcesProvider.GetString("STE_EVENT_CAMERA_ARCHIVING_QUEUE_FULL");
                case "CameraNotArchiving": return ResourcesProvider.GetString("STE_EVENT_CAMERA_NOT_ARCHIVING");
                case "CameraTransmissionLost": return ResourcesProvider.GetString("STE_EVENT_CAMERA_TRANSMISSION_LOST");
                case "CameraTransmissionRecovered": return ResourcesProvider.GetString("STE_EVENT_CAMERA_TRANSMISSION_RECOVERED");
                case "CameraRtpPacketsLost": return ResourcesProvider.GetString("STE_EVENT_CAMERA_RTP_PACKET_LOST");
                case "CameraMultipleSourceDetected": return ResourcesProvider.GetString("STE_EVENT_CAMERA_MULTIPLE_SOURCE");
                case "CameraRtpPacketLostRecovery": return ResourcesProvider.GetString("STE_EVENT_CAMERA_RTP_PACKET_LOST_RECOVERY");
                case "CameraSignalLost": return ResourcesProvider.GetString("STE_EVENT_CAMERA_NAME_SIGNAL_LOST");
                case "CameraSignalRecovered": return ResourcesProvider.GetString("STE_EVENT_CAMERA_NAME_SIGNAL_RECOVERED");
                case "CameraStartBlock": return ResourcesProvider.GetString("STE_EVENT_CAMERA_START_BLOCK");
                case "CameraStopBlock": return ResourcesProvider.GetString("STE_EVENT_CAMERA_STOP_BLOCK");
                // Archiving start and stop events come in matched pairs, one pair per trigger:
                // alarm, external source, motion, manual and automatic. Each half of a pair has
                // its own key.
                case "ArchivingStartedByAlarm": return ResourcesProvider.GetString("STE_EVENT_CAMERA_ALARMSTARTRECORDING");
                case "ArchivingStoppedByAlarm": return ResourcesProvider.GetString("STE_EVENT_CAMERA_ALARMSTOPRECORDING");
                case "ArchivingStartedByExternalSource": return ResourcesProvider.GetString("STE_EVENT_CAMERA_EXTERNALSTARTRECORDING");
                case "ArchivingStoppedByExternalSource": return ResourcesProvider.GetString("STE_EVENT_CAMERA_EXTERNALSTOPRECORDING");
                case "ArchivingStartedOnMotionEvent": return ResourcesProvider.GetString("STE_EVENT_CAMERA_MOTIONSTARTRECORDING");
                case "ArchivingStoppedOnMotionEvent": return ResourcesProvider.GetString("STE_EVENT_CAMERA_MOTIONSTOPRECORDING");
                case "ArchivingStartedManually": return ResourcesProvider.GetString("STE_EVENT_CAMERA_USERSTARTRECORDING");
                case "ArchivingStoppedManually": return ResourcesProvider.GetString("STE_EVENT_CAMERA_USERSTOPRECORDING");
                case "ArchivingStartedAutomatically": return ResourcesProvider.GetString("STE_EVENT_CAMERA_AUTOSTARTRECORDING");
                case "ArchivingStoppedAutomatically": return ResourcesProvider.GetString("STE_EVENT_CAMERA_AUTOSTOPRECORDING");
                // Archiver service events cover disk, database, backup, encryption and VRM
                // connection states. They use the STE_EVENT_ARCHIVER_ prefix.
                case "ArchiverArchivingStopped": return ResourcesProvider.GetString("STE_EVENT_ARCHIVER_ARCHIVING_STOPPED");
                case "ArchiverCanWrite": return ResourcesProvider.GetString("STE_EVENT_ARCHIVER_CAN_WRITE");
                case "ArchiverDatabaseLost": return ResourcesProvider.GetString("STE_EVENT_ARCHIVER_DATABASE_LOST");
                case "ArchiverDatabaseRecovered": return ResourcesProvider.GetString("STE_EVENT_ARCHIVER_DATABASE_RECOVERED");
                case "ArchiverDiskChanged": return ResourcesProvider.GetString("STE_EVENT_ARCHIVER_DISK_CHANGED");
                case "ArchiverDiskFull": return ResourcesProvider.GetString("STE_EVENT_ARCHIVER_DISK_FULL");
                case "ArchiverDiskLoad": return ResourcesProvider.GetString("STE_EVENT_ARCHIVER_DISK_LOAD");
                case "ArchiverInvalidCustomEncryption": return ResourcesProvider.GetString("STE_EVENT_ARCHIVER_INVALID_CUSTOM_ENCRYPTION");
                case "ArchiverNoWrite": return ResourcesProvider.GetString("STE_EVENT_ARCHIVER_NO_WRITE");
                case "ArchiverNoWriteOnSpecifiedDisk": return ResourcesProvider.GetString("STE_EVENT_ARCHIVER_NO_WRITE_ON_SPECIFIED_DISK");
                case "ArchiverBackupStarted": return ResourcesProvider.GetString("STE_EVENT_ARCHIVER_BACKUPSTARTED");
                case "ArchiverBackupSucceeded": return ResourcesProvider.GetString("STE_EVENT_ARCHIVER_BACKUPSUCCEEDED");
                case "ArchiverBackupFailed": return ResourcesProvider.GetString("STE_EVENT_ARCHIVER_BACKUPFAILED");
                case "ArchiverProtectionThresholdExceeded": return ResourcesProvider.GetString("STE_EVENT_ARCHIVER_PROTECTIONTHRESHOLDEXCEEDED");
                case "ArchiverVrmConnectionFailure": return ResourcesProvider.GetString("STE_EVENT_ARCHIVER_VRMCONNECTIONFAILURE");
                case "ArchiverVrmConnectionAttempt": return ResourcesProvider.GetString("STE_EVENT_ARCHIVER_VRMCONNECTIONATTEMPT");
                case "ArchiverPathTooLong": return ResourcesProvider.GetString("STE_EVENT_ARCHIVER_ARCHIVE_FOLDER_PATH_TOO_LONG");                  
                // Video analytics events run to the end of the switch. Every one of them uses a
                // key that starts with STE_EVENT_VIDEOANALYTICS_ followed by the event name in
                // upper case with underscores.
                case "VideoAnalyticsLicensePlateInSight": return ResourcesProvider.GetString("STE_EVENT_VIDEOANALYTICS_LICENSE_PLATE_IN_SIGHT");
                case "VideoAnalyticsLicensePlateOutofSight": return ResourcesProvider.GetString("STE_EVENT_VIDEOANALYTICS_LICENSE_PLATE_OUT_OF_SIGHT");
                case "VideoAnalyticsLicensePlateReading": return ResourcesProvider.GetString("STE_EVENT_VIDEOANALYTICS_LICENSE_PLATE_READING");
                case "VideoAnalyticsObjectConditionChange": return ResourcesProvider.GetString("STE_EVENT_VIDEOANALYTICS_OBJECT_CONDITION_CHANGE");
                case "VideoAnalyticsObjectCrossedLine": return ResourcesProvider.GetString("STE_EVENT_VIDEOANALYTICS_OBJECT_CROSSED_LINE");
                case "VideoAnalyticsObjectEntered": return ResourcesProvider.GetString("STE_EVENT_VIDEOANALYTICS_OBJECT_ENTERED");
                case "VideoAnalyticsObjectExited": return ResourcesProvider.GetString("STE_EVENT_VIDEOANALYTICS_OBJECT_EXITED");
                case "VideoAnalyticsObjectFall": return ResourcesProvider.GetString("STE_EVENT_VIDEOANALYTICS_OBJECT_FALL");
                case "VideoAnalyticsObjectFollowingRoute": return ResourcesProvider.GetString("STE_EVENT_VIDEOANALYTICS_OBJECT_FOLLOWING_ROUTE");
                case "VideoAnalyticsObjectInField": return ResourcesProvider.GetString("STE_EVENT_VIDEOANALYTICS_OBJECT_IN_FIELD");
                case "VideoAnalyticsObjectLeft": return ResourcesProvider.GetString("STE_EVENT_VIDEOANALYTICS_OBJECT_LEFT");
                case "VideoAnalyticsObjectLoitering": return ResourcesProvider.GetString("STE_EVENT_VIDEOANALYTICS_OBJECT_LOITERING");
                case "VideoAnalyticsObjectMerged": return ResourcesProvider.GetString("STE_EVENT_VIDEOANALYTICS_OBJECT_MERGED");
                case "VideoAnalyticsObjectRemoved": return ResourcesProvider.GetString("STE_EVENT_VIDEOANALYTICS_OBJECT_REMOVED");
                case "VideoAnalyticsObjectRun": return ResourcesProvider.GetString("STE_EVENT_VIDEOANALYTICS_OBJECT_RUN");
                case "VideoAnalyticsObjectSlide": return ResourcesProvider.GetString("STE_EVENT_VIDEOANALYTICS_OBJECT_SLIDE");
                case "VideoAnalyticsObjectSplit": return ResourcesProvider.GetString("STE_EVENT_VIDEOANALYTICS_OBJECT_SPLIT");
                case "VideoAnalyticsObjectStopped": return ResourcesProvider.GetString("STE_EVENT_VIDEOANALYTICS_OBJECT_STOPPED");
                case "VideoAnalyticsTailgating": return ResourcesProvider.GetString("STE_EVENT_VIDEOANALYTICS_TAILGATING");
                case "VideoAnalyticsTampering": return ResourcesProvider.GetString("STE_EVENT_VIDEOANALYTICS_TAMPERING");
                case "VideoAnalyticsUndefined": return ResourcesProvider.GetString("STE_EVENT_VIDEOANALYTICS_UNDEFINED");
                case "VideoAnalyticsAudioAlarm": return ResourcesProvider.GetString("STE_EVENT_VIDEOANALYTICS_AUDIO_ALARM");  
                case "VideoAnalyticsTamperingOff": return ResourcesProvider.GetString("STE_EVENT_VIDEOANALYTICS_TAMPERING_OFF");
                case "VideoAnalyticsFaceDetected": return ResourcesProvider.GetString("STE_EVENT_VIDEOANALYTICS_FACE_DETECTED");
                case "VideoAnalyticsDirectionAlarm": return ResourcesProvider.GetString("STE_EVENT_VIDEOANALYTICS_DIRECTION_ALARM");
                case "VideoAnalyticsTemperatureDetectionOn": return ResourcesProvider.GetString("STE_EVENT_VIDEOANALYTICS_TEMPERATURE_DETECTION_ON");
                case "VideoAnalyticsTemperatureDetectionOff": return ResourcesProvider.GetString("STE_EVENT_VIDEOANALYTICS_TEMPERATURE_DETECTION_OFF");
                case "VideoAnalyticsCrowdDetected": return ResourcesProvider.GetString("STE_EVENT_VIDEOANALYTICS_CROWD_DETECTED");
                case "VideoAnalyticsFaceRecognized": return ResourcesProvider.GetString("STE_EVENT_VIDEOANALYTICS_FACE_RECOGNIZED");
                case "VideoAnalyticsHeatMapChanged": return ResourcesProvider.GetString("STE_EVENT_VIDEOANALYTICS_HEAT_MAP_CHANGED");
                case "VideoAnalyticsObjectDetected": return ResourcesProvider.GetString("STE_EVENT_VIDEOANALYTICS_OBJECT_DETECTED");
                case "VideoAnalyticsObjectCountChanged": return ResourcesProvider.GetString("STE_EVENT_VIDEOANALYTICS_OBJECT_COUNT_CHANGED");
                case "VideoAnalyticsObjectDirectionChanged": return ResourcesProvider.GetString("STE_EVENT_VIDEOANALYTICS_OBJECT_DIRECTION_CHANGED");
                case "VideoAnalyticsObjectVelocityChanged": return ResourcesProvider.GetString("STE_EVENT_VIDEOANALYTICS_OBJECT_VELOCITY_CHANGED");
                // Any type not listed above leaves the switch here without a lookup.
                default:
                    break;
            }

            // Unknown types are shown as the raw type name. For example, "SomeNewEvent" displays
            // as "SomeNewEvent", not as blank text. A null input comes back as null.
            return evtType;
        }
    }
}
