/*
 * Responds to the application-restrictions-changed broadcast by logging a trace, reading the
 * current managed restrictions and passing them as a string dictionary to the persistent settings
 * service from the Prism container, as MainActivity does at start.
 */
using Android.App;
using Android.Content;

using Lantedor.Mobile.Windows.Controls.Services;

using Plugin.CurrentActivity;

using Prism;

namespace Lantedor.SecurityCenterMobile.Android
{
    [BroadcastReceiver]
    [IntentFilter(new[] { "android.intent.action.APPLICATION_RESTRICTIONS_CHANGED" })]
    public class RestrictionsChangedBroadcastReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            Logger.Trace(this, "Debug", "RestrictionsChangedBroadcastReceiver.OnReceive", string.Empty);

            // Other actions are ignored, and if no settings service resolves, the null-conditional
            // call leaves the restrictions unread.
            if (intent.Action == "android.intent.action.APPLICATION_RESTRICTIONS_CHANGED")
            {
                RestrictionsManager restrictionsManager = (RestrictionsManager)context.GetSystemService(Context.RestrictionsService);
                global::Android.OS.Bundle appRestrictions = restrictionsManager.ApplicationRestrictions;
                var persistantSettingsService = (IPersistentSettingsService)Prism.PrismApplicationBase.Current.Container.Resolve(typeof(IPersistentSettingsService));
                persistantSettingsService?.ReadEnforcedSettings(appRestrictions.ToDictionary());
            }
        }
    }
}
