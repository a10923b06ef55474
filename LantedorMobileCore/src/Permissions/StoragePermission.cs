/*
 * Binds the shared permission flow in BasePermission to storage access, supplying the plugin's
 * StoragePermission object and the Storage value of both enums.
 */
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Core.Services;

namespace Lantedor.Mobile.Core.Permissions
{
    internal class StoragePermission : BasePermission
    {
        /// <summary>
        /// One plugin object per wrapper, created with it and reused for each check and request.
        /// </summary>
        private Plugin.Permissions.StoragePermission _innerPermission = new Plugin.Permissions.StoragePermission();

        public StoragePermission(IPageDialogService pageDialogService, IEventAggregator eventAggregator) : base(pageDialogService, eventAggregator)
        {
        }

        protected override Plugin.Permissions.BasePermission InnerPluginPermissionObject => _innerPermission;

        protected override Permission InnerPermission => Permission.Storage;

        protected override Plugin.Permissions.Abstractions.Permission InnerPluginPermission => Plugin.Permissions.Abstractions.Permission.Storage;
    }
}
