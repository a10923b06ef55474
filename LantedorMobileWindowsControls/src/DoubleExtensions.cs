/*
 * Small double helpers for clamping, converting between degrees and radians, and taking the
 * absolute value; each is one Math call.
 */
using System;

namespace Lantedor.Mobile.Windows.Controls
{
    public static class DoubleExtensions
    {
        public static double Clamp(this double self, double min, double max)
        {
            // If min is greater than max, the result is always max.
            return Math.Min(max, Math.Max(self, min));
        }

        public static double DegreesToRadians(this double degrees)
        {
            return degrees * (Math.PI / 180);
        }

        public static double RadiansToDegrees(this double radians)
        {
            return radians * (180 / Math.PI);
        }

        public static double ToAbsValue(this double value)
        {
            return Math.Abs(value);
        }
    }
}
