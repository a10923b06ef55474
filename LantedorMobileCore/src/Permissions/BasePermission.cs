/*
 * Wraps a Plugin.Permissions permission behind IPermission. It turns plugin statuses into
 * framework statuses and can show a rationale dialog around the OS prompt. Subclasses supply only
 * the plugin object and the two enum values. WithRationale should be called before RequestAsync
 * because it sets the shared text and timing that DisplayPermissionRationale reads.
 */
using System;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Core.Services;
using Device = Xamarin.Forms.Device;
using PluginPermission = Plugin.Permissions.Abstractions.Permission;
using PluginPermissionStatus = Plugin.Permissions.Abstractions.PermissionStatus;
namespace Lantedor.Mobile.Core.Permissions
{
    internal abstract class BasePermission : IPermission
    {
        /// <summary>
        /// Starts at Never, so no dialog is shown unless WithRationale is called with non-empty
        /// text.
        /// </summary>
        private RationaleTiming _rationaleTiming = RationaleTiming.Never;
        private string _rationale;

        private readonly IPageDialogService _pageDialogService;
        private readonly IEventAggregator _eventAggregator;

        protected abstract Plugin.Permissions.BasePermission InnerPluginPermissionObject { get; }
        protected abstract PluginPermission InnerPluginPermission { get; }
        protected abstract Permission InnerPermission { get; }

        protected BasePermission(IPageDialogService pageDialogService, IEventAggregator eventAggregator)
        {
            _pageDialogService = pageDialogService;
            _eventAggregator = eventAggregator;
        }

        public IPermission WithRationale(string rationale, RationaleTiming rationaleTiming = RationaleTiming.AfterOSPromptIfPermissionDenied)
        {
            _rationale = rationale;
            // A null or empty rationale forces Never whatever timing was passed, so an empty
            // dialog is never shown. Returning this allows chaining, e.g.
            // WithRationale(text).RequestAsync().
            _rationaleTiming = string.IsNullOrEmpty(_rationale) ? RationaleTiming.Never : rationaleTiming;

            return this;
        }

        public async Task<PermissionStatus> CheckStatusAsync()
        {
            var pluginPermisison = await InnerPluginPermissionObject.CheckPermissionStatusAsync();
            var permissionStatus = pluginPermisison.ToFrameworkPermissionStatus();
            // Published on every check, not only grants; IsGranted is false for Denied, Disabled,
            // Restricted or Unknown.
            _eventAggregator.GetEvent<PermissionGrantedEvent>().Publish(new PermissionRequest(InnerPermission, permissionStatus == PermissionStatus.Granted));
            return permissionStatus;
        }

        public async Task<PermissionStatus> RequestAsync()
        {
            var pluginPermission = await InnerPluginPermissionObject.CheckPermissionStatusAsync();
            var permissionStatus = pluginPermission.ToFrameworkPermissionStatus();

            if (permissionStatus != PermissionStatus.Granted)
            {
                // The pre-prompt rationale is shown only on Android; elsewhere a BeforeOSPrompt
                // flag has no effect here.
                if (Device.RuntimePlatform == Device.Android && _rationaleTiming.HasFlag(RationaleTiming.BeforeOSPrompt))
                    await DisplayPermissionRationale();

                var result = await InnerPluginPermissionObject.RequestPermissionAsync();
                permissionStatus = result.ToFrameworkPermissionStatus();

                // Runs whenever the flag is set, whatever the request returned;
                // DisplayPermissionRationale decides whether a dialog actually appears.
                if (_rationaleTiming.HasFlag(RationaleTiming.AfterOSPromptIfPermissionDenied))
                    await DisplayPermissionRationale();
            }

            // Subscribers hear the final status here, including the case where the permission was
            // already granted and no prompt ran.
            _eventAggregator.GetEvent<PermissionGrantedEvent>().Publish(new PermissionRequest(InnerPermission, permissionStatus == PermissionStatus.Granted));

            return permissionStatus;
        }

        private async Task DisplayPermissionRationale()
        {
            try
            {
                // When the timing is exactly AfterOSPromptIfPermissionDenied, the dialog depends
                // on the plugin's rationale check; any other timing counts as true.
                var shouldShowPermissionRationale =
                    await Plugin.Permissions.CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(InnerPluginPermission)
                    || _rationaleTiming != RationaleTiming.AfterOSPromptIfPermissionDenied;

                if (_rationaleTiming != RationaleTiming.Never && shouldShowPermissionRationale)
                {
                    var title = $"{InnerPermission.ToText()} {Resources.ResourcesProvider.GetString("STE_LABEL_PERMISSION")}";
                    var question = string.Format(Resources.ResourcesProvider.GetString("STE_MESSAGE_INFO_PERMISSION_REQUEST"),
                        InnerPermission.ToText().ToUpper(), _rationale);

                    await _pageDialogService.DisplayAlertAsync(title, question, Resources.ResourcesProvider.GetString("STR_OK"));
                }
            }
            catch (Exception ex)
            {

                // Errors are traced and swallowed so a failed dialog never stops RequestAsync from
                // returning a status.
                Xamarin.Forms.Application.Current.TraceLocal($"Error in {nameof(DisplayPermissionRationale)}", ex);
            }
        }
    }
}
