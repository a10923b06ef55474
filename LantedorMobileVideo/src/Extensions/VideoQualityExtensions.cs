/*
 * Converts between the two stream usage enums and orders video qualities as Low below Medium below
 * High.
 */
using Lantedor.Media.Gateway.Client.Common;
using Lantedor.Mobile.Interfaces.Data;

namespace Lantedor.Mobile.Video.Extensions
{
    public static class VideoQualityExtensions
    {
        /// <summary>
        /// A plain cast keeps the numeric value, so it relies on both enums giving matching members
        /// the same number; a value with no counterpart passes through unnamed.
        /// </summary>
        public static VideoStreamUsage ToVideoStreamUsage(this StreamUsage usage)
        {
            return (VideoStreamUsage)usage;
        }

        public static StreamUsage ToMediaStreamUsage(this VideoStreamUsage usage)
        {
            return (StreamUsage)usage;
        }

        public static bool IsLowerOrEqual(this VideoQuality quality, VideoQuality qualityToCompareAgainst)
        {
            return quality == qualityToCompareAgainst || quality.IsLowerThan(qualityToCompareAgainst);
        }

        public static bool IsLowerThan(this VideoQuality quality, VideoQuality qualityToCompareAgainst)
        {
            // High is never lower, Medium is lower only than High, and Low is lower than every
            // value except Low.
            switch (quality)
            {
                case VideoQuality.Medium:
                    return qualityToCompareAgainst == VideoQuality.High;
                case VideoQuality.Low:
                    return qualityToCompareAgainst != VideoQuality.Low;
            }

            return false;
        }
    }
}
