/*
 * Maps between a CameraEventTypeFilter category and the raw event-type names that belong to it.
 * Convert expands one filter into its list of names. ConvertBack folds a single name back into its
 * filter. The two switch blocks hold the same name lists and must be edited together. A name that
 * appears only in Convert will come back as Analytics through the ConvertBack default.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.Converters
{
    public class CameraEventTypeToEventTypeListConverter : IValueConverter
    {
        /// <summary>
        /// Typed shortcut for code-behind callers. The 'as' cast makes it return null when Convert
        /// does, and Convert only does that for a non-filter value, which this signature cannot
        /// pass.
        /// </summary>
        public List<string> Convert(CameraEventTypeFilter cameraEventTypeFilter)
        {
            return Convert(cameraEventTypeFilter, null, null, null) as List<string>;
        }

        /// <summary>
        /// Each call builds a fresh list, so a caller can add to it or remove from it without
        /// affecting later calls.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a CameraEventTypeFilter, including null, falls through to the
            // null result below.
            if (value is CameraEventTypeFilter)
            {
                switch ((CameraEventTypeFilter)value)
                {
                    // FileDeleted is the only category with a single name, and it is the only one
                    // whose name does not share a prefix with the rest of its group.
                    case CameraEventTypeFilter.FileDeleted:
                        return new List<string>
                        {
                            "ArchiveFileDeleted"
                        };

                    // Bookmarks covers both the playback and live variants, so a filter on
                    // Bookmarks matches bookmarks added either way.
                    case CameraEventTypeFilter.Bookmarks:
                        return new List<string>
                        {
                            "CameraPlaybackBookmarkAdded",
                            "CameraLiveBookmarkAdded"
                        };

                    // Motion includes the on, ongoing and off names, so a Motion filter matches
                    // every stage of a motion event.
                    case CameraEventTypeFilter.Motion:
                        return new List<string>
                        {
                            "CameraMotionOn",
                            "CameraMotion",
                            "CameraMotionOff"
                        };

                    // Recording pairs each start name with its stop name, giving 10 names for 5
                    // triggers.
                    case CameraEventTypeFilter.Recording:
                        return new List<string>
                        {
                            "ArchivingStartedOnMotionEvent",
                            "ArchivingStoppedOnMotionEvent",
                            "ArchivingStartedAutomatically",
                            "ArchivingStoppedAutomatically",
                            "ArchivingStartedByAlarm",
                            "ArchivingStoppedByAlarm",
                            "ArchivingStartedByExternalSource",
                            "ArchivingStoppedByExternalSource",
                            "ArchivingStartedManually",
                            "ArchivingStoppedManually"
                        };

                    // Analytics lists 34 names, including the catch-all "VideoAnalyticsUndefined".
                    // ConvertBack also maps unknown strings to this category.
                    case CameraEventTypeFilter.Analytics:
                        return new List<string>
                        {
                            "VideoAnalyticsObjectCrossedLine",
                            "VideoAnalyticsAdaptiveMotion",
                            "VideoAnalyticsAudioAlarm",
                            "VideoAnalyticsCrowdDetected",
                            "VideoAnalyticsDirectionAlarm",
                            "VideoAnalyticsFaceDetected",
                            "VideoAnalyticsFaceRecognized",
                            "VideoAnalyticsHeatMapChanged",
                            "VideoAnalyticsLicensePlateInSight",
                            "VideoAnalyticsLicensePlateOutofSight",
                            "VideoAnalyticsLicensePlateReading",
                            "VideoAnalyticsObjectConditionChange",
                            "VideoAnalyticsObjectCountChanged",
                            "VideoAnalyticsObjectCountReached",
                            "VideoAnalyticsObjectDirectionChanged",
                            "VideoAnalyticsObjectDetected",
                            "VideoAnalyticsObjectEntered",
                            "VideoAnalyticsObjectExited",
                            "VideoAnalyticsObjectFall",
                            "VideoAnalyticsObjectFollowingRoute",
                            "VideoAnalyticsObjectInField",
                            "VideoAnalyticsObjectLeft",
                            "VideoAnalyticsObjectLoitering",
                            "VideoAnalyticsObjectMerged",
                            "VideoAnalyticsObjectRemoved",
                            "VideoAnalyticsObjectRun",
                            "VideoAnalyticsObjectSlide",
                            "VideoAnalyticsObjectStopped",
                            "VideoAnalyticsObjectSplit",
                            "VideoAnalyticsObjectVelocityChanged",
                            "VideoAnalyticsTailgating",
                            "VideoAnalyticsTampering",
                            "VideoAnalyticsTamperingOff",
                            "VideoAnalyticsUndefined"
                        };


                    // Any other filter value, such as one added to the enum later, expands to an
                    // empty list rather than null.
                    default:
                        return new List<string>();
                }
            }
            return null;
        }

        /// <summary>
        /// Reverse lookup: an event-type name becomes the filter category it belongs to. For
        /// example, "CameraMotionOff" gives Motion, and Convert(Motion) contains "CameraMotionOff"
        /// again, so listed names round-trip.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-string value, including null, gives null rather than a filter.
            if (value is string)
            {
                switch ((string)value)
                {
                    case "CameraPlaybackBookmarkAdded":
                    case "CameraLiveBookmarkAdded":
                        return CameraEventTypeFilter.Bookmarks;

                    case "CameraMotionOn":
                    case "CameraMotion":
                    case "CameraMotionOff":
                        return CameraEventTypeFilter.Motion;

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
                        return CameraEventTypeFilter.Recording;


                    // This list must match the Analytics list in Convert name for name. The
                    // default below also returns Analytics, so a missing entry here goes
                    // unnoticed, while a missing entry in Convert drops that name from the filter.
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
                    case "VideoAnalyticsUndefined":
                        return CameraEventTypeFilter.Analytics;

                    // Without this case, "ArchiveFileDeleted" would reach the default and be
                    // reported as Analytics.
                    case "ArchiveFileDeleted":
                        return CameraEventTypeFilter.FileDeleted;

                    // Any unknown name, such as a new server event type, is treated as Analytics.
                    default:
                        return CameraEventTypeFilter.Analytics;
                }
            }

            // Returned only for non-string input. Every string, known or not, gets a filter from
            // the switch.
            return null;
        }
    }
}
