/*
 * Gives ResourcesProvider a Stream-to-Bitmap decoder when the process starts. It registers itself
 * for activity lifecycle callbacks, so CrossCurrentActivity points at the activity most recently
 * created, started or resumed; the other callbacks do nothing.
 */
using System;
using System.IO;

using Android.App;
using Android.Graphics;
using Android.Runtime;

using Lantedor.Mobile.Core;

using Plugin.CurrentActivity;

using Prism;

namespace Lantedor.SecurityCenterMobile.Android
{
    [global::Android.App.Application]
    public class MainApplication : global::Android.App.Application, Application.IActivityLifecycleCallbacks
    {
        /// <summary>
        /// Xamarin.Android calls this constructor form to wrap the Java object; registering the
        /// decoder here makes it available before any activity runs.
        /// </summary>
        public MainApplication(IntPtr handle, JniHandleOwnership transer)
          : base(handle, transer)
        {
            Lantedor.Resources.ResourcesProvider.Initialize(CreateBitmap);
        }

        public override void OnCreate()
        {
            base.OnCreate();
            RegisterActivityLifecycleCallbacks(this);
        }

        public override void OnTerminate()
        {
            base.OnTerminate();
            // Undoes the callback registration made in OnCreate.
            UnregisterActivityLifecycleCallbacks(this);
        }

        public void OnActivityCreated(Activity activity, global::Android.OS.Bundle savedInstanceState)
        {
            CrossCurrentActivity.Current.Activity = activity;
        }

        public void OnActivityDestroyed(Activity activity)
        {
        }

        public void OnActivityPaused(Activity activity)
        {
        }

        public void OnActivityResumed(Activity activity)
        {
            CrossCurrentActivity.Current.Activity = activity;
        }

        public void OnActivitySaveInstanceState(Activity activity, global::Android.OS.Bundle outState)
        {
        }

        public void OnActivityStarted(Activity activity)
        {
            CrossCurrentActivity.Current.Activity = activity;
        }

        public void OnActivityStopped(Activity activity)
        {
        }

        /// <summary>
        /// Returns null for a null stream, and also null when BitmapFactory cannot decode the data.
        /// </summary>
        public object CreateBitmap(Stream stream)
        {
            Bitmap bitmap = null;
            if (stream != null)
            {
                bitmap = BitmapFactory.DecodeStream(stream);
            }

            return bitmap;
        }
    }
}
