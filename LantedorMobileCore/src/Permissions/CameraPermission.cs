/*
 * Binds the shared permission flow in BasePermission to camera access, supplying the plugin's
 * CameraPermission object and the Camera value of both permission enums.
 */
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Core.Services;
using Plugin.Permissions.Abstractions;

namespace Lantedor.Mobile.Core.Permissions
{
    internal class CameraPermission : BasePermission
    {
        /// <summary>
        /// One plugin object per wrapper, created with it and reused for each check and request.
        /// </summary>
        private Plugin.Permissions.CameraPermission _innerPermission = new Plugin.Permissions.CameraPermission();

        public CameraPermission(IPageDialogService pageDialogService, IEventAggregator eventAggregator) : base(pageDialogService, eventAggregator)
        {
        }

        protected override Plugin.Permissions.BasePermission InnerPluginPermissionObject => _innerPermission;

        protected override Permission InnerPermission => Permission.Camera;

        protected override Plugin.Permissions.Abstractions.Permission InnerPluginPermission => Plugin.Permissions.Abstractions.Permission.Camera;
    }
}
