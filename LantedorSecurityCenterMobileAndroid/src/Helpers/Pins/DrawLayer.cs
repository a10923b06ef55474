/*
 * Abstract base for a rectangle drawn onto a canvas by a subclass's DrawOn. It holds an integer
 * position and size. Subclasses can override Dispose(bool) to release their own resources.
 */
using System;
using Android.Graphics;

namespace Lantedor.SecurityCenterMobile.Android.Helpers.Pins
{
    abstract class DrawLayer : IDisposable
    {
        public abstract void DrawOn(Canvas canvas);

        public int Width { get; protected set; }

        public int Height { get; protected set; }

        public int Left { get; protected set; }

        public int Top { get; protected set; }

        /// <summary>
        /// Bottom and Right are computed on each read, so they follow any ShiftPosition call.
        /// </summary>
        public int Bottom => Top + Height;

        public int Right => Left + Width;

        public DrawLayer(int left, int top, int width, int height)
        {
            Left = left;
            Top = top;
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Moves the layer by the given offsets without changing its size.
        /// </summary>
        public void ShiftPosition(int shiftX, int shiftY)
        {
            Left += shiftX;
            Top += shiftY;
        }

        /// <summary>
        /// Combines size and position, so layers with equal bounds get equal hash codes.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Combine(Width, Height, Top, Left);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) { }
    }
}
