/*
 * Binds the shared permission flow in BasePermission to always-on location access, supplying the
 * plugin's LocationAlwaysPermission object and both LocationAlways enum values.
 */
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Core.Services;

namespace Lantedor.Mobile.Core.Permissions
{
    internal class LocationAlwaysPermission : BasePermission
    {
        /// <summary>
        /// One plugin object per wrapper, created with it and reused for each check and request.
        /// </summary>
        private Plugin.Permissions.LocationAlwaysPermission _innerPermission = new Plugin.Permissions.LocationAlwaysPermission();

        public LocationAlwaysPermission(IPageDialogService pageDialogService, IEventAggregator eventAggregator) : base(pageDialogService, eventAggregator)
        {
        }

        protected override Plugin.Permissions.BasePermission InnerPluginPermissionObject => _innerPermission;
        protected override Permission InnerPermission => Permission.LocationAlways;

        protected override Plugin.Permissions.Abstractions.Permission InnerPluginPermission => Plugin.Permissions.Abstractions.Permission.LocationAlways;
    }
}
