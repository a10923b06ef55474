/*
 * Turns stream usage values received from REST, as text or as a number, into VideoStreamUsage,
 * with a default for anything unrecognized.
 */
using System;

namespace Lantedor.Mobile.Video.Helpers
{
    public static class VideoStreamUsageConvert
    {
        public static VideoStreamUsage From(string restStreamUsage)
        {
            // Matching is exact and case-sensitive after trimming, so " Archiving " gives
            // Recording but "live" falls through to Remote; a null string makes Trim throw.
            switch (restStreamUsage.Trim())
            {
                case "Live":
                {
                    return VideoStreamUsage.Live;
                }
                case "Archiving":
                {
                    return VideoStreamUsage.Recording;
                }
                case "LowResolution":
                {
                    return VideoStreamUsage.LowResolution;
                }
                case "HighResolution":
                {
                    return VideoStreamUsage.HighResolution;
                }
                case "Automatic":
                {
                    return VideoStreamUsage.Live;
                }
            }

            return VideoStreamUsage.Remote;
        }

        public static VideoStreamUsage From(int restStreamUsageValue, VideoStreamUsage fallbackValue)
        {
            // IsDefined accepts only numbers that name a member, so an undefined number returns
            // fallbackValue instead of an unnamed enum value.
            if (Enum.IsDefined(typeof(VideoStreamUsage), restStreamUsageValue))
            {
                return (VideoStreamUsage)restStreamUsageValue;
            }

            return fallbackValue;
        }
    }
}
