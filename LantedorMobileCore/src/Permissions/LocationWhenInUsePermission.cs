/*
 * Binds the shared permission flow in BasePermission to when-in-use location access, supplying the
 * plugin's LocationWhenInUsePermission object and both LocationWhenInUse enum values.
 */
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Core.Services;
using Plugin.Permissions.Abstractions;

namespace Lantedor.Mobile.Core.Permissions
{
    internal class LocationWhenInUsePermission : BasePermission
    {
        /// <summary>
        /// One plugin object per wrapper, created with it and reused for each check and request.
        /// </summary>
        private Plugin.Permissions.LocationWhenInUsePermission _innerPermission = new Plugin.Permissions.LocationWhenInUsePermission();

        public LocationWhenInUsePermission(IPageDialogService pageDialogService, IEventAggregator eventAggregator) : base(pageDialogService, eventAggregator)
        {
        }

        protected override Plugin.Permissions.BasePermission InnerPluginPermissionObject => _innerPermission;
        protected override Permission InnerPermission => Permission.LocationWhenInUse;

        protected override Plugin.Permissions.Abstractions.Permission InnerPluginPermission => Plugin.Permissions.Abstractions.Permission.LocationWhenInUse;
    }
}
