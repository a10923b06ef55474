/*
 * Sends a native trace to shared code over MessagingCenter as "TraceFromNativeRequested", wrapped
 * in DiagnosticEventArgs with the source "Unknown".
 */
using Lantedor.Mobile.Core;

using Xamarin.Forms;

namespace Lantedor.SecurityCenterMobile.Android
{
    internal static class Logger
    {
        public static void Trace(object sender, string logSeverity, string message, string details)
        {
            MessagingCenter.Send(sender, "TraceFromNativeRequested", new DiagnosticEventArgs(new DiagnosticData("Unknown", logSeverity, message, details)));
        }
    }
}
