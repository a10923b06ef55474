/*
 * Binds the shared permission flow in BasePermission to photo library access, supplying the
 * plugin's PhotosPermission object and the Photos value of both enums.
 */
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Core.Services;

namespace Lantedor.Mobile.Core.Permissions
{
    internal class PhotosPermission : BasePermission
    {
        /// <summary>
        /// One plugin object per wrapper, created with it and reused for each check and request.
        /// </summary>
        private Plugin.Permissions.PhotosPermission _innerPermission = new Plugin.Permissions.PhotosPermission();

        public PhotosPermission(IPageDialogService pageDialogService, IEventAggregator eventAggregator) : base(pageDialogService, eventAggregator)
        {
        }

        protected override Plugin.Permissions.BasePermission InnerPluginPermissionObject => _innerPermission;

        protected override Permission InnerPermission => Permission.Photos;

        protected override Plugin.Permissions.Abstractions.Permission InnerPluginPermission => Plugin.Permissions.Abstractions.Permission.Photos;
    }
}
