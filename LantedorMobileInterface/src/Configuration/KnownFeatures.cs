using System;

namespace Lantedor.Mobile.Interface.Configuration
{
    /// <summary>
    /// List of known features provide by mobile server.
    /// </summary>
    public static class KnownFeatures
    {
        /// <summary>Alarms</summary>
        public const string Alarms = "{DC1FFD86-8E0B-43F1-AC6F-252B3C9BCCF7}";

        /// <summary>Extended Token</summary>
        public const string ExtendedToken = "{B16BE9F9-CBF9-4DF9-B37C-A476D8ECAF4D}";

        /// <summary>H.264 Support added in SC 5.10.1</summary>
        public const string H264SupportAsOfV5_10_1 = "34243901-99E4-4F92-ABA6-0C463246E715";

        /// <summary>Intrusion detection</summary>
        public const string IntrusionDetection = "{F6314195-56FA-43A7-AE0E-375FCCC1172D}";

        /// <summary>Leaflet</summary>
        public const string Leaflet = "{0FDDDD2F-B503-4F65-A561-FEE49DDCB0DB}";

        /// <summary>LPM</summary>
        public const string LicensePlateManagement = "{CC9F1A05-21A1-475E-B3C3-2AC0C409C412}";

        /// <summary>Maps</summary>
        public const string Maps = "{320EF5CF-326B-44ED-885C-CCE107054369}";

        /// <summary>ThreatLevel</summary>
        public const string ThreatLevel = "{B8F5CFA9-0C2D-4E3A-9F78-4CB4FCAFBEF0}";

        /// <summary>Tracking</summary>
        public const string Tracking = "{D552F76C-A4D3-4BAD-B201-F518C61ED55C}";

        /// <summary>Push Notifications Server</summary>
        public const string PushNotifications = "{F024BFCD-EDA3-4DEF-A60D-32EA6A797A53}";

        /// <summary>Mobile Video Streaming</summary>
        public const string MobileVideoStreaming = "{9C26C4A5-9577-448A-AC83-B1169A76B8DB}";

        /// <summary>Mobile Video</summary>
        public const string MobileVideo = "{E50F0013-5EEA-47F7-A012-ECA4F2CE6BD7}";

        /// <summary>MissionControl</summary>
        public const string MissionControl = "{43de187a-5861-4eeb-b0f3-099192ba0e1b}";

        #region Guid version
        /// <summary>Alarms</summary>
        public static readonly Guid AlarmsId = new Guid("{DC1FFD86-8E0B-43F1-AC6F-252B3C9BCCF7}");

        /// <summary>Extended Token</summary>
        public static readonly Guid ExtendedTokenId = new Guid("{B16BE9F9-CBF9-4DF9-B37C-A476D8ECAF4D}");

        /// <summary>H.264 Support added in SC 5.10.1</summary>
        public static readonly Guid H264SupportAsOfV5_10_1Id = new Guid("34243901-99E4-4F92-ABA6-0C463246E715");

        /// <summary>Intrusion detection</summary>
        public static readonly Guid IntrusionDetectionId = new Guid("{F6314195-56FA-43A7-AE0E-375FCCC1172D}");

        /// <summary>Leaflet</summary>
        public static readonly Guid LeafletId = new Guid("{0FDDDD2F-B503-4F65-A561-FEE49DDCB0DB}");

        /// <summary>LPM</summary>
        public static readonly Guid LicensePlateManagementId = new Guid("{CC9F1A05-21A1-475E-B3C3-2AC0C409C412}");

        /// <summary>Maps</summary>
        public static readonly Guid MapsId = new Guid("{320EF5CF-326B-44ED-885C-CCE107054369}");

        /// <summary>ThreatLevel</summary>
        public static readonly Guid ThreatLevelId = new Guid("{B8F5CFA9-0C2D-4E3A-9F78-4CB4FCAFBEF0}");

        /// <summary>Tracking</summary>
        public static readonly Guid TrackingId = new Guid("{D552F76C-A4D3-4BAD-B201-F518C61ED55C}");

        /// <summary>Push Notifications Server</summary>
        public static readonly Guid PushNotificationsId = new Guid("{F024BFCD-EDA3-4DEF-A60D-32EA6A797A53}");

        /// <summary>Mobile Video Streaming</summary>
        public static readonly Guid MobileVideoStreamingId = new Guid("{9C26C4A5-9577-448A-AC83-B1169A76B8DB}");

        /// <summary>Mobile Video</summary>
        public static readonly Guid MobileVideoId = new Guid("{E50F0013-5EEA-47F7-A012-ECA4F2CE6BD7}");

        /// <summary>MissionControl</summary>
        public static readonly Guid MissionControlId = new Guid("{43de187a-5861-4eeb-b0f3-099192ba0e1b}");
        #endregion

    }
}
