/*
 * ImageView that shows MJPEG frames loaded through FFImageLoading and can return the current frame
 * as a bitmap or byte array. LoadImage hands each TaskParameter to this view unless it is
 * disposed. The aspect ratio is stored and, only when the scale type is Matrix, turned into
 * ImageMatrix on SetAspectRatio and on layout changes. With the FitCenter scale type set in the
 * constructor, the stored ratio has no effect.
 */
using Android.Content;
using Android.Graphics;
using Android.Widget;
using FFImageLoading.Work;
using Lantedor.Mobile.UI.Android.Extensions;
using Lantedor.Mobile.UI.Core.Video;
using Lantedor.Mobile.UI.Core.Video.MJPEG;
using Plugin.CurrentActivity;
using System;

namespace Lantedor.Mobile.UI.Android.Video.Renderers
{
    public class MJPEGRenderer : ImageView, IMJPEGVideoRenderer
    {
        #region Fields

        private double _aspectRatio;
        private bool _isDisposed;

        #endregion

        #region Constructors

        public MJPEGRenderer() : base(CrossCurrentActivity.Current.Activity)
        {
            SetScaleType(ScaleType.FitCenter);
        }

        #endregion

        #region IMJPEGVideoRenderer Members

        /// <inheritdoc />
        public void SetAspectRatio(double aspectRatio)
        {
            _aspectRatio = aspectRatio;
            ApplyAspectRatio();
        }

        #endregion

        #region INativeVideoRenderer Members

        public Bitmap GetImageBitmap()
        {
            // Snapshots need a BitmapDrawable; any other drawable, or none, yields null.
            var bitmap = (Drawable as global::Android.Graphics.Drawables.BitmapDrawable)?.Bitmap;
            // In Matrix mode a copy transformed by ImageMatrix and sized to the view is returned;
            // otherwise the displayed bitmap itself is returned, which is why GetImageByteArray
            // compares before recycling.
            return bitmap != null && GetScaleType() == ScaleType.Matrix
                ? Bitmap.CreateBitmap(bitmap, 0, 0, Width, Height, ImageMatrix, true)
                : (bitmap != null ? bitmap : null);
        }

        public byte[] GetImageByteArray()
        {
            byte[] bImageArray = null;
            Bitmap snapshotBitmap = null;
            try
            {
                snapshotBitmap = GetImageBitmap();
                bImageArray = snapshotBitmap?.ToByteArray();
            }
            catch (Exception e)
            {
                Console.WriteLine("Error trying to get snapshot with exception : " + e.Message);
            }
            finally
            {
                // A snapshot copy is recycled after encoding, so callers get only the bytes; the displayed bitmap is kept.
                var displayedBitmap = (Drawable as global::Android.Graphics.Drawables.BitmapDrawable)?.Bitmap;
                if (snapshotBitmap != null && !snapshotBitmap.Equals(displayedBitmap))
                {
                    snapshotBitmap.Recycle();
                    snapshotBitmap.Dispose();
                }
            }

            return bImageArray;
        }

        /// <inheritdoc />
        public void LoadImage(TaskParameter imageLoadingTask)
        {
            // Once disposed, loads are ignored so no image is delivered into this view.
            if (_isDisposed)
                return;

            imageLoadingTask.Into(this);
        }

        #endregion

        #region Methods

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            // The flag also stops LoadImage and ApplyAspectRatio, which layout can still reach.
            _isDisposed = true;
            base.Dispose(disposing);
        }

        /// <inheritdoc />
        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            base.OnLayout(changed, left, top, right, bottom);

            // Only layouts whose bounds changed reapply the ratio; unchanged layouts keep the
            // existing matrix.
            if (changed)
            {
                ApplyAspectRatio();
            }
        }

        private void ApplyAspectRatio()
        {
            if (_isDisposed || GetScaleType() != ScaleType.Matrix)
                return;

            ImageMatrix = this.ComputeMatrixBasedOnAspectRatio(_aspectRatio);
        }

        #endregion
    }
}
