using System;
using System.Threading.Tasks;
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
                    // On the main thread the action is queued to the thread pool instead of the
                    // main thread dispatcher.
                    Task.Run(action);
                }
            }
            catch (Exception e)
            {
                Application.Current.Trace("SafeInvoke Failed", e, null, nameof(SafeBeginInvoke));
            }
        }
    }
}
