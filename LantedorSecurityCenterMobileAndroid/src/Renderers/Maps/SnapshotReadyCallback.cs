/*
 * Receives a Google Map snapshot and compresses it to a base64 JPEG with no side larger than 600.
 * It then completes the supplied TaskCompletionSource with that string. On failure the error is
 * traced and the task is left incomplete.
 */
using System;
using System.Threading.Tasks;
using Android.Gms.Maps;
using Android.Graphics;
using Lantedor.Mobile.Core;
using Lantedor.SecurityCenterMobile.Android.Helpers;
using Xamarin.Forms;

namespace Lantedor.SecurityCenterMobile.Android.Renderers.Maps
{
    internal sealed class SnapshotReadyCallback : Java.Lang.Object, GoogleMap.ISnapshotReadyCallback
    {
        readonly TaskCompletionSource<string>? _taskCompletionSource = null;

        public SnapshotReadyCallback(TaskCompletionSource<string>? taskCompletionSource)
        {
            _taskCompletionSource = taskCompletionSource;
        }

        /// <summary>
        /// async void means any exception would escape to the caller's context, so the whole body
        /// is wrapped in try/catch.
        /// </summary>
        public async void OnSnapshotReady(Bitmap snapshot)
        {
            try
            {
                var base64 = await AndroidImageHelper.CompressBitmap(snapshot, 600, Bitmap.CompressFormat.Jpeg);
                // TrySetResult does not throw if the task has already been completed.
                _taskCompletionSource!.TrySetResult(base64);
            }
            catch (Exception ex)
            {
                Application.Current.Trace("An error has occurred while compressing snapshot", ex, this, nameof(OnSnapshotReady));
            }
        }
    }
}
