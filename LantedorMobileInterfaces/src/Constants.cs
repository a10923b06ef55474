/*
 * Collects app-wide fixed values: the incident entity type id and name, settings keys, result
 * limits, live-stream and video defaults, row size bounds and log level labels, plus the entity
 * field names used for partial reads. Nothing here is computed except the incident type Guid,
 * which is parsed once when the class is first used.
 */
using System;

namespace Lantedor.Mobile.Interfaces
{
    public static class Constants
    {
        public static readonly Guid MCIncidentEntityTypeId = new Guid("{2dd64192-368a-46d9-9e47-e332152c9484}");
        public const int MaxReportResults = 100;
        public const string PushNotificationReceivedKey = "PushNotificationReceived";
        public const string PushNotificationRegistrationRequired = "PushNotificationRegistrationRequired";
        /// <summary>
        /// Evaluates to 120000; the product is folded at compile time.
        /// </summary>
        public const int LoginTimeout = 120 * 1000;
        public const int LiveTolerance = 5000;
        public const int DefaultZoomDistanceInMeters = 150;
        public const int DefaultLiveStreamWidth = 320;
        public const int DefaultLiveStreamHeight = 240;
        public const int DefaultLiveStreamFps = 8;
        public const int DefaultVideoFeedFps = 10;
        public const double MinRowSize = 48;
        public const double MaxRowSize = 70;
        public const string MCIncidentEntityType = "MCIncident";
        public const string AdvancedMapFeatures = "AdvancedMapFeatures";
        /// <summary>
        /// Unlike the const keys above, these four are plain static fields, so callers read them at
        /// run time instead of having the text compiled into their own code.
        /// </summary>
        public static string SupportsQrCodeKey = "SupportsQrCode";
        public static string SupportsStreetViewKey = "SupportsStreetView";
        public static string DirectoryFriendlyNameKey = "DirectoryFriendlyName";
        public static string HideHotActionsKey = "HideHotActions";
        public const string LOG_ERROR = "Error";
        public const string LOG_WARNING = "Warning";

        /// <summary>
        /// Names of the entity fields asked for when only some fields of an entity are read.
        /// </summary>
        public static class FieldAlias
        {
            public const string ASSOCIATED_AREA = "AssociatedArea";
            public const string DEFAULT_MAP_ID = "DefaultMapId";
            public const string GEO_LOCALIZED = "GeoLocalized";
            public const string LINK = "Link";
            public const string PROVIDER_ID = "ProviderId";
        }
    }
}
