/*
 * Represents a reduced width:height ratio of one pixel and converts frame sizes between their
 * stored and displayed forms. The constructor rejects non-positive terms and divides both by their
 * greatest common divisor, so equal ratios compare equal. Apply stretches the dimension the ratio
 * enlarges, rounding up, and Revert undoes it, rounding down.
 */
namespace Lantedor.Mobile.UI.Core.Video.H264
{
    using System;
    using Xamarin.Forms;

    internal readonly struct PixelAspectRatio : IEquatable<PixelAspectRatio>
    {
        /// <summary>
        /// The all-zero default, which the validating constructor can never produce; ToString
        /// prints it as Unknown.
        /// </summary>
        public static readonly PixelAspectRatio Unknown = default(PixelAspectRatio);

        public static readonly PixelAspectRatio Square = new PixelAspectRatio(1, 1);

        public int Numerator { get; }

        public int Denominator { get; }

        public double Value { get { return (double)Numerator / Denominator; } }

        public PixelAspectRatio(int numerator, int denominator)
        {
            if (numerator <= 0 || denominator <= 0)
                throw new ArgumentException($"Pixel aspect ratio {numerator}:{denominator} is invalid");

            // For example, 40:30 reduces by 10 to 4:3.
            int greatestCommonDenom = GetGreatestCommonDenom(numerator, denominator);
            Numerator = numerator / greatestCommonDenom;
            Denominator = denominator / greatestCommonDenom;
        }

        public Size Apply(in Size resolution)
        {
            if (Numerator == Denominator)
                return resolution;

            // Wider pixels stretch the width and taller pixels stretch the height; for example,
            // 4:3 on 720x576 gives ceil(720*4/3) = 960, so 960x576.
            if (Numerator > Denominator)
            {
                var width = (int)Math.Ceiling(resolution.Width * Numerator / Denominator);

                return new Size(width, resolution.Height);
            }
            else
            {
                // For example, 8:9 on 720x480 gives a height of ceil(480*9/8) = 540.
                int height = (int)Math.Ceiling(resolution.Height * Denominator / Numerator);
                
                return new Size(resolution.Width, height);
            }
        }

        public Size Revert(in Size resolution)
        {
            if (Numerator == Denominator)
                return resolution;

            // Inverse of Apply: 4:3 on 960x576 gives floor(960*3/4) = 720, so 720x576.
            if (Numerator > Denominator)
            {
                var width = (int)Math.Floor(resolution.Width * Denominator / Numerator);

                return new Size(width, resolution.Height);
            }
            else
            {
                int height = (int)Math.Floor(resolution.Height * Numerator / Denominator);

                return new Size(resolution.Width, height);
            }
        }

        #region Operators

        public static bool operator ==(PixelAspectRatio a, PixelAspectRatio b)
        {
            return a.Equals(b);
        }
        public static bool operator !=(PixelAspectRatio a, PixelAspectRatio b)
        {
            return !(a == b);
        }

        #endregion

        #region Ownable Overrides

        /// <inheritdoc/>
        public bool Equals(PixelAspectRatio other)
        {
            return Numerator == other.Numerator &&
                   Denominator == other.Denominator;
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            return obj is PixelAspectRatio && Equals((PixelAspectRatio)obj);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            return (Numerator, Denominator).GetHashCode();
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return (this == PixelAspectRatio.Unknown) ? "Unknown" : $"{Numerator}:{Denominator} (~{Value:F4})";
        }

        /// <summary>
        /// Euclid's algorithm on max and min: 16 and 11 step to 11,5 and then 5,1, returning 1. The
        /// fallback of 1 only applies when a term is zero, which the constructor excludes.
        /// </summary>
        private static int GetGreatestCommonDenom(int int1, int int2)
        {
            int max = Math.Max(int1, int2);
            int min = Math.Min(int1, int2);
            while (min != 0)
            {
                var reste = max % min;
                if (reste == 0)
                    return min;

                max = min;
                min = reste;
            }

            return 1;
        }

        #endregion

    }
}
