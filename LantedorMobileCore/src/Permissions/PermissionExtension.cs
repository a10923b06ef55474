/*
 * Maps Plugin.Permissions status values onto the framework's PermissionStatus. BasePermission uses
 * it after every plugin check or request.
 */
namespace Lantedor.Mobile.Core.Permissions
{
    internal static class PermissionExtension
    {
        internal static PermissionStatus ToFrameworkPermissionStatus(this Plugin.Permissions.Abstractions.PermissionStatus permissionStatus)
        {
            // Any plugin value outside the four matched arms becomes Unknown instead of throwing.
            return permissionStatus switch
            {
                Plugin.Permissions.Abstractions.PermissionStatus.Denied => PermissionStatus.Denied,
                Plugin.Permissions.Abstractions.PermissionStatus.Disabled => PermissionStatus.Disabled,
                Plugin.Permissions.Abstractions.PermissionStatus.Granted => PermissionStatus.Granted,
                Plugin.Permissions.Abstractions.PermissionStatus.Restricted => PermissionStatus.Restricted,
                _ => PermissionStatus.Unknown
            };
        }
    }
}
