/*
 * Permission service that hands out a new permission object for each supported Permission value,
 * each sharing the dialog and event services, and that offers to send the user to the app's
 * settings page. The settings prompt builds its title and question from localized resources and
 * shows the dialog on the main thread.
 */
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Core.Services;
using Lantedor.Resources;
using Plugin.Permissions;
using System;

namespace Lantedor.Mobile.Core.Permissions
{
    internal class PermissionsService : IPermissionsService
    {
        private readonly IPageDialogService _pageDialogService;
        private readonly IEventAggregator _eventAggregator;

        public PermissionsService(IPageDialogService pageDialogService,
            IEventAggregator eventAggregator)
        {
            _pageDialogService = pageDialogService;
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// There is no caching: every call builds a new instance.
        /// </summary>
        public IPermission Permission(Permission permission)
        {
            switch (permission)
            {
                case Permissions.Permission.Camera: return new CameraPermission(_pageDialogService, _eventAggregator);
                case Permissions.Permission.Storage: return new StoragePermission(_pageDialogService, _eventAggregator);
                case Permissions.Permission.Photos: return new PhotosPermission(_pageDialogService, _eventAggregator);
                case Permissions.Permission.Location: return new LocationPermission(_pageDialogService, _eventAggregator);
                case Permissions.Permission.LocationAlways: return new LocationAlwaysPermission(_pageDialogService, _eventAggregator);
                case Permissions.Permission.LocationWhenInUse: return new LocationWhenInUsePermission(_pageDialogService, _eventAggregator);
            }

            // Any Permission value outside the six cases above ends here.
            throw new NotImplementedException("This permission has yet to be implemented");
        }

        public void AskToGoToPermissionSettings(Permission permission, string requestPermissionRationale)
        {
            var title = $"{permission.ToText()} {ResourcesProvider.GetString("STE_LABEL_PERMISSION")}";
            // The format string receives the rationale as argument 0 and the permission's text as
            // argument 1.
            var question = string.Format(ResourcesProvider.GetString("STE_MESSAGE_INFO_PERMISSION_SETTINGS_REDIRECT"), requestPermissionRationale, permission.ToText());
            var positive = ResourcesProvider.GetString("Str_Settings");
            var negative = ResourcesProvider.GetString("STE_LABEL_LATER");

            // Returns before the user answers; the outcome is handled inside the queued callback.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
            {
                bool acceptedToGoToSettings = false;
                try
                {
                    acceptedToGoToSettings = await _pageDialogService.DisplayAlertAsync(title, question, positive, negative);
                }
                catch { }

                // A failed dialog counts as a refusal, so settings open only after an explicit
                // positive answer.
                if (acceptedToGoToSettings)
                {
                    CrossPermissions.Current.OpenAppSettings();
                }
            });
        }
    }
}
