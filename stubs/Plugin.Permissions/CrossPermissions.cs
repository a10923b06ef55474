// A stand-in for Plugin.Permissions on this machine: it has no permission prompts and no
// settings screen, so every permission is granted and no rationale is ever due.
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static IPermissions Current { get; } = new GrantedPermissions();

        class GrantedPermissions : IPermissions
        {
            public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission) => Task.FromResult(false);

            public bool OpenAppSettings() => false;
        }
    }

    public abstract class BasePermission
    {
        public Task<PermissionStatus> CheckPermissionStatusAsync() => Task.FromResult(PermissionStatus.Granted);

        public Task<PermissionStatus> RequestPermissionAsync() => Task.FromResult(PermissionStatus.Granted);
    }

    public class CameraPermission : BasePermission
    {
    }

    public class LocationPermission : BasePermission
    {
    }

    public class LocationAlwaysPermission : BasePermission
    {
    }

    public class LocationWhenInUsePermission : BasePermission
    {
    }

    public class PhotosPermission : BasePermission
    {
    }

    public class StoragePermission : BasePermission
    {
    }
}
