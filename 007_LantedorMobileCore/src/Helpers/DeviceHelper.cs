using System;
using Xamarin.Forms;

namespace Lantedor.Mobile.Core.Helpers
{
    public static class DeviceHelper
    {
        /// <summary>
        /// Exceptions are traced rather than thrown, so callers get no failure signal.
        /// </summary>
        public static void SafeBeginInvoke(Action action)
        {
            try
            {
                if (Device.IsInvokeRequired)
                {
                    Device.BeginInvokeOnMainThread(action);
                }
                else
                {
                    // Off the main thread the action is queued through the delegate's BeginInvoke
                    // instead of the main thread dispatcher.
                    action.BeginInvoke(null, null);
                }
            }
            catch (Exception e)
            {
                Application.Current.Trace("SafeInvoke Failed", e, null, nameof(SafeBeginInvoke));
            }
        }
    }
}
