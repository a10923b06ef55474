/*
 * Shared constants for request header names, advanced-setting keys and video option names, plus
 * MobileVersion, a static field that any code can reassign.
 */
using System;

namespace Lantedor.Mobile.Client
{
    public static class Globals
    {
        public const string MobileMachineNameHeader = "MobileMachineNameHeader";
        public const string MobileUniqueDeviceIdHeader = "MobileUniqueDeviceIdHeader";
        public const string MobileApplicationVersionHeader = "MobileApplicationVersionHeader";

        public const int ReconnectionTimeout = 120000;
        public const int MaxActitivityTrailEntities = 5;

        public static Version MobileVersion = new Version("1.1.0.0");

        public const string ActionRequestDenied = "ActionRequestDenied";

        /// <summary>
        /// AdvancedSettings lowercases names on lookup, so these keys are matched as "jitter" and
        /// "sessiontimeoutoverride".
        /// </summary>
        public const string AdvanceSettingsJitter = "Jitter";
        public const string SessionTimeoutOverride = "SessionTimeoutOverride";

        public const string VideoWifiSupport = "Wifi";
        public const string VideoQuality = "Quality";
        public const string VideoCanBeShared = "Sharable";

    }
}
