/*
 * Holds immutable per-edge crop amounts in pixels, compared by value, that can be summed and then
 * subtracted from a frame size. Horizontal and Vertical total the opposite edges, and Crop removes
 * them from a Xamarin.Forms Size. TryCrop does the same but refuses any crop that would leave a
 * negative dimension.
 */
namespace Lantedor.Mobile.UI.Core.Video.H264
{
    using System;
    using Xamarin.Forms;

    public readonly struct CropDimension : IEquatable<CropDimension>
    {
        public static readonly CropDimension Empty = new CropDimension(0, 0, 0, 0);

        public int Left { get; }

        public int Top { get; }

        public int Right { get; }

        public int Bottom { get; }

        public int Horizontal { get { return Left + Right; } }

        public int Vertical { get { return Top + Bottom; } }

        public CropDimension(int left, int top, int right, int bottom)
        {
            this.Left = left;
            this.Top = top;
            this.Right = right;
            this.Bottom = bottom;
        }

        public override string ToString()
        {
            return $"Crop(Left={Left} Top={Top} Right={Right} Bot={Bottom})";
        }

        #region Ownable Overrides

        /// <inheritdoc/>
        public bool Equals(CropDimension other)
        {
            return Left == other.Left &&
                   Top == other.Top &&
                   Right == other.Right &&
                   Bottom == other.Bottom;
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            return obj is CropDimension && Equals((CropDimension)obj);
        }
        
        /// <inheritdoc/>
        public override int GetHashCode()
        {
            return (Left, Top, Right, Bottom).GetHashCode();
        }

        #endregion

        #region Operators

        public static bool operator ==(CropDimension a, CropDimension b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(CropDimension a, CropDimension b)
        {
            return !(a == b);
        }

		/// <summary>
		/// Adds edge by edge, so accumulating two crops sums each side; for example, Bottom 8 plus
		/// Bottom 4 gives Bottom 12.
		/// </summary>
		public static CropDimension operator +(CropDimension a, CropDimension b)
		{
			return new CropDimension(a.Left + b.Left, a.Top + b.Top, a.Right + b.Right, a.Bottom + b.Bottom);
		}

		#endregion

		/// <summary>
		/// There is no range check here: the result is Width minus Left+Right and Height minus
		/// Top+Bottom, so 1920x1088 with Bottom 8 gives 1920x1080. Use TryCrop to keep results
		/// non-negative.
		/// </summary>
		public Size Crop(in Size resolution)
		{
			return new Size(resolution.Width - Horizontal, resolution.Height - Vertical);
		}

		public bool TryCrop(Size res, out Size croppedResolution)
		{
			// A result of exactly zero is allowed; on refusal, the output is the uncropped size
			// and false is returned.
			if (res.Width - Horizontal < 0 || res.Height - Vertical < 0)
			{
				croppedResolution = res;
				return false;
			}

			croppedResolution = Crop(in res);

			return true;
		}
	}
}
