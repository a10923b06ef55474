/*
 * Immutable payload of PermissionGrantedEvent: the permission that was checked or requested, and
 * whether it ended Granted.
 */
namespace Lantedor.Mobile.Core.Permissions
{
    public class PermissionRequest
    {
        public Permission Permission { get; }
        public bool IsGranted { get; }

        public PermissionRequest(Permission permission, bool isGranted)
        {
            Permission = permission;
            IsGranted = isGranted;
        }
    }
}
