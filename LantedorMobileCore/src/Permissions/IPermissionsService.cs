using System;

namespace Lantedor.Mobile.Core.Permissions
{
    /// <summary>
    /// Permissions marked with Text carry a localized label key.
    /// </summary>
    public enum Permission
    {
        Camera,
        Storage,
        Photos,
        [Attributes.Text("STE_LABEL_LOCATION", true)]
        Location,
        LocationAlways,
        [Attributes.Text("STE_LABEL_LOCATION_WHEN_IN_USE", true)]
        LocationWhenInUse
    }

    /// <summary>
    /// Values are fixed, from Denied = 0 to Unknown = 4, and match the Xamarin.Essentials status
    /// order.
    /// </summary>
    public enum PermissionStatus
    {
        // Summary:
        //     The user has denied permission for the requested action. // This result may indicate
        //     that you should show some additional info about why the request was made before
        //     calling Request again (see Xamarin.Essentials.Permissions.ShouldShowRationale).
        Denied = 0,
        //
        // Summary:
        //     Permission has been disabled by the device, this result may be because a device
        //     policy or family policy.
        Disabled = 1,
        //
        // Summary:
        //     Permission has been granted.
        Granted = 2,
        //
        // Summary:
        //     Permission has been restricted, this result may be because of parental controls
        //     on iOS or a policy that isn't local to the device.
        Restricted = 3,
        //
        // Summary:
        //     The permission status is not known.
        Unknown = 4
    }

    /// <summary>
    /// Flags, so BeforeOSPrompt | AfterOSPromptIfPermissionDenied (3) shows the rationale at both
    /// points.
    /// </summary>
    [Flags]
    public enum RationaleTiming
    {
        // Summary:
        //     Never show rationale
        Never = 0,
        //
        // Summary:
        //     Before the OS prompt
        BeforeOSPrompt = 1 << 0,
        //
        // Summary:
        //     After the OS prompt, only when permission is denied
        AfterOSPromptIfPermissionDenied = 1 << 1,
        //
        // Summary:
        //     Before the request, the same point as BeforeOSPrompt
        BeforeRequest = BeforeOSPrompt
    }

    /// <summary>
    /// Entry point for checking and requesting a permission.
    /// </summary>
    public interface IPermissionsService
    {
        IPermission Permission(Permission permission);

        /// <summary>
        /// Aks the user to go to settings to grand permission
        /// </summary>
        /// <param name="permission">Permission</param>
        /// <param name="requestPermissionRationale">Alert dialog message</param>
        void AskToGoToPermissionSettings(Permission permission, string requestPermissionRationale);
    }
}
