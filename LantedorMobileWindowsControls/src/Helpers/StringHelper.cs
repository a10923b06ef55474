/*
 * Formats a rate in bits per second with a decimal unit.
 */
namespace Lantedor.Mobile.Windows.Controls.Helpers
{
    public static class StringHelper
    {
        public static string GetSmartBitRate(double bitrate)
        {
            // Thresholds are strict: 1500000 gives "1.5 mbps", but exactly 1000 stays "1000 bps".
            if (bitrate > 1000000000)
                return $"{bitrate / 1000000000:0.##} gbps";
            if (bitrate > 1000000)
                return $"{bitrate / 1000000:0.##} mbps";
            if (bitrate > 1000)
                return $"{bitrate / 1000:0.##} kbps";
            return $"{bitrate} bps";
        }
    }
}
