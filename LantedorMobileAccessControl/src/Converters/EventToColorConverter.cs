/*
 * Maps an event object to a highlight color for a one-way binding by matching its EventType string
 * against two fixed lists of names. A name in the first list gives NormalPriorityEventColor, a
 * name in the second gives LowPriorityEventColor, and any other name falls through to
 * HighPriorityEventColor. A value that is not an EventBase gives Color.Transparent. The three
 * colors are public mutable static fields, so reassigning one changes the result of every later
 * conversion in every instance.
 */
using Lantedor.Mobile.Core.Converter;
using System;
using System.Globalization;

using Xamarin.Forms;
using Lantedor.Sdk.Rest.Client.Client.Event;

namespace Lantedor.Mobile.AccessControl.Converters
{
    /// <summary>
    /// A converter that converts an <see cref="EventBase"/> to <see cref="Color"/>.
    /// </summary>
    public sealed class EventToColorConverter : OneWayValueConverter
    {
        /// <summary>
        /// Set the color for normal priority important events.
        /// </summary>
        public static Color NormalPriorityEventColor = Color.FromHex("#800088FF");

        /// <summary>
        /// Set the color for high priority important events.
        /// </summary>
        public static Color HighPriorityEventColor = Color.FromHex("#80FF9900");

        /// <summary>
        /// Set the color for low priority important events.
        /// </summary>
        public static Color LowPriorityEventColor = Color.FromHex("#80666666");

        /// <inheritdoc/>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The "as" cast gives null both for a null binding value and for an object of any
            // other type, so neither case throws.
            var eventBase = value as EventBase;
            if (eventBase == null)
            {
                // Anything that is not an event gets no highlight, for example while the binding
                // context is still null.
                return Color.Transparent;
            }

            // Matching is exact and case-sensitive, so "accessgranted" matches no label and lands
            // in the default, giving the high priority color. A null EventType also matches no
            // case label and goes to the default.
            switch (eventBase.EventType)
            {
                //Normal Priority
                case "AccessGranted":
                case "AreaMaxOccupancyReached":
                case "AreaMaxOccupancyExceeded":
                case "AreaBelowMaxOccupancy":
                case "PeopleCountReset":
                case "InputTroubleOpen":
                case "InputTroubleShort":
                case "ExternalSystemSyncError":
                case "CustomEvent":
                    // All the stacked labels above share this single return; to move an event type
                    // into normal priority, add its name as another case label in this group.
                    return NormalPriorityEventColor;

                //Low Priority
                case "InputStateTrouble":
                // A name must appear in only one group, because C# rejects duplicate case labels
                // in one switch.
                case "ApplicationConnected":
                case "AreaAntipassbackDisabledInvalidSettings":
                case "AreaAntipassbackDisabledMixedMode":
                case "AreaAntipassbackDisabledPerimeterOnElevator":
                case "AreaAntipassbackDisabledUnitOffline":
                case "AreaCardholderAdded":
                case "AreaCardholderRemoved":
                case "AreaFirstManIn":
                case "AreaLastManOut":
                case "AreaPeopleCountDisabledUnitOffline":
                case "AudioAnalyticsCustom":
                case "ExternalSystemSyncCompleted":
                case "ExternalSystemSyncPartiallyCompleted":
                case "ExternalSystemSyncStarted":
                case "HealthMonitoringEvent":
                case "MacroAborted":
                case "MacroCompleted":
                case "MacroStarted":
                case "UnitConnected":
                case "UnitInvalidConfiguration":
                case "UnitTemperatureAlarm":
                case "UserLoggedOn":
                case "UserLogonFailed":
                case "UserLoggedOff":
                case "VideoAnalyticsAdaptiveMotion":
                case "VideoAnalyticsAudioAlarm":
                case "VideoAnalyticsCrowdDetected":
                case "VideoAnalyticsDirectionAlarm":
                case "VideoAnalyticsFaceDetected":
                case "VideoAnalyticsFaceRecognized":
                case "VideoAnalyticsHeatMapChanged":
                case "VideoAnalyticsObjectConditionChange":
                case "VideoAnalyticsObjectCountChanged":
                case "VideoAnalyticsObjectCountReached":
                case "VideoAnalyticsObjectCrossedLine":
                case "VideoAnalyticsObjectDetected":
                case "VideoAnalyticsObjectDirectionChanged":
                case "VideoAnalyticsObjectEntered":
                case "VideoAnalyticsObjectExited":
                case "VideoAnalyticsObjectFall":
                case "VideoAnalyticsObjectFollowingRoute":
                case "VideoAnalyticsObjectInField":
                case "VideoAnalyticsObjectLoitering":
                case "VideoAnalyticsObjectLeft":
                case "VideoAnalyticsObjectMerged":
                case "VideoAnalyticsObjectRun":
                case "VideoAnalyticsObjectSlide":
                case "VideoAnalyticsObjectSplit":
                case "VideoAnalyticsObjectVelocityChanged":
                case "VideoAnalyticsObjectStopped":
                case "VideoAnalyticsObjectRemoved":
                case "VideoAnalyticsTailgating":
                case "VideoAnalyticsTampering":
                case "VideoAnalyticsTamperingOff":
                case "VideoAnalyticsTemperatureDetectionOn":
                case "VideoAnalyticsTemperatureDetectionOff":
                case "VideoAnalyticsUndefined":
                case "ZoneArmed":
                case "ZoneDeadBoltLocked":
                case "ZoneDeadBoltUnlocked":
                case "ZoneDisarmed":
                case "ZoneGlassBreak":
                case "ZoneKnobInplace":
                case "ZoneKnobRotated":
                case "ZoneLockReleased":
                case "ZoneLockSecured":
                case "ZoneWindowClosed":
                case "ZoneWindowOpened":
                case "Warning":
                    // Every label from the low priority heading down to here shares this return,
                    // so these listed types never reach the high priority default.
                    return LowPriorityEventColor;


                    // All other events -> High Priority
                default:
                    // Any type name not listed above, including new or unknown ones, is shown with
                    // the high priority color rather than being left uncolored.
                    return HighPriorityEventColor;
            }
        }
    }
}
