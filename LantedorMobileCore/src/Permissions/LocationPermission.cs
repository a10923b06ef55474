/*
 * Binds the shared permission flow in BasePermission to location access, supplying the plugin's
 * LocationPermission object and the Location value of both permission enums.
 */
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Core.Services;

namespace Lantedor.Mobile.Core.Permissions
{
    internal class LocationPermission : BasePermission
    {
        /// <summary>
        /// One plugin object per wrapper, created with it and reused for each check and request.
        /// </summary>
        private Plugin.Permissions.LocationPermission _innerPermission = new Plugin.Permissions.LocationPermission();

        public LocationPermission(IPageDialogService pageDialogService, IEventAggregator eventAggregator) : base(pageDialogService, eventAggregator)
        {
        }

        protected override Plugin.Permissions.BasePermission InnerPluginPermissionObject => _innerPermission;
        protected override Permission InnerPermission => Permission.Location;

        protected override Plugin.Permissions.Abstractions.Permission InnerPluginPermission => Plugin.Permissions.Abstractions.Permission.Location;
    }
}
