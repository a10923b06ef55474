using System;

namespace Lantedor.Media.Gateway.Client.Common
{
    /// <summary>
    /// A picture size in pixels. Written as "WIDTHxHEIGHT"; one resolution is smaller than another
    /// when it has fewer pixels, whatever the orientation.
    /// </summary>
    public readonly struct Resolution : IEquatable<Resolution>
    {
        public int Width { get; }

        public int Height { get; }

        /// <summary>
        /// Height over width: 0.75 for 4:3, 0.5625 for 16:9.
        /// </summary>
        public double AspectRatio => (double)Height / Width;

        public Resolution(int width, int height)
        {
            Width = width;
            Height = height;
        }

        private long Pixels => (long)Width * Height;

        public bool Equals(Resolution other) => Width == other.Width && Height == other.Height;

        public override bool Equals(object obj) => obj is Resolution other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(Width, Height);

        public override string ToString() => $"{Width}x{Height}";

        public static bool operator ==(Resolution left, Resolution right) => left.Equals(right);

        public static bool operator !=(Resolution left, Resolution right) => !left.Equals(right);

        public static bool operator <=(Resolution left, Resolution right) => left.Pixels <= right.Pixels;

        public static bool operator >=(Resolution left, Resolution right) => left.Pixels >= right.Pixels;
    }
}
