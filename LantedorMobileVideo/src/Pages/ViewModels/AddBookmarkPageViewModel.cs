/*
 * Lets the user attach one text bookmark, at a fixed moment, to a set of cameras, and can turn on
 * recording for those cameras while the page is open. OnNavigatedTo reads the cameras and time,
 * and when StartRecording is set it starts one asynchronous lookup per camera. Each lookup starts
 * recording on a camera reported as "Off" and remembers that camera in _camerasToRestore. Send
 * writes the bookmark to every camera in parallel and then goes back. Cancel raises _isCancelled,
 * stops recording on the remembered cameras and goes back. _isCancelled and _camerasToRestore are
 * state shared between the pending lookups and Cancel.
 */
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Helpers;
using System.Threading.Tasks;
using Xamarin.Forms;
using Lantedor.Resources;
using Lantedor.Mobile.Interfaces.Services;
namespace Lantedor.Mobile.Video.Pages.ViewModels
{
    /// <summary>
    /// ViewModel for add bookmark to camera(s).
    /// </summary>
    public sealed class AddBookmarkPageViewModel : PageViewModelBase
    {
        private List<CameraEntity> _cameras;
        private DateTime _currentTime;
        private readonly IToastMessageService _toastService;
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        private string _message;
        /// <summary>
        /// Cameras this page switched to recording, so Cancel can switch only those off again;
        /// rebuilt on each navigation.
        /// </summary>
        private List<CameraEntity> _camerasToRestore;
        /// <summary>
        /// Read by lookups still in flight, so a camera whose state arrives after Cancel is not
        /// started.
        /// </summary>
        private bool _isCancelled;

        public override bool SupportsLandscape => true;

        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }

        public ActionCommand SendCommand { get; }
        public ActionCommand CancelCommand { get; }

        public AddBookmarkPageViewModel(
            INavigationService navigationService,
            IToastMessageService toastService,
            IWorkspaceSecurityCenterClient workspaceSecurityCenterClient) : base(navigationService)
        {
            _toastService = toastService;
            _workspaceSecurityCenterClient = workspaceSecurityCenterClient;
            // Both commands run their handlers on the UI thread.
            SendCommand = new ActionCommand(OnCommandSendExecute, string.Empty, useUiThread: true);
            CancelCommand = new ActionCommand(OnCommandCancelExecute, string.Empty, useUiThread: true);
        }

        public async override Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);

            // Reset on every arrival, so state from an earlier visit is not carried over.
            _camerasToRestore = new List<CameraEntity>();
            _isCancelled = false;

            // With any other parameter type _cameras stays unset, and Send only navigates back.
            if (parameters is Video.Pages.Pages.AddBookmark.Parameters pageParameters)
            {
                _cameras = pageParameters.Cameras;
                _currentTime = pageParameters.CurrentTime;
                if (pageParameters.StartRecording)
                {
                    // Each lambda is async void, so OnNavigatedTo returns without waiting; the
                    // lookups run concurrently and add to _camerasToRestore whenever they finish.
                    _cameras.ForEach(async cam =>
                    {
                        try
                        {
                            // Requests the camera with only its RecordingState field, which is all
                            // the check below needs.
                            var camera = await _workspaceSecurityCenterClient.GetEntityAsync<CameraEntity>(cam.Id, new[] { "RecordingState" });
                            // A null camera or any state other than "Off" is skipped, so cameras
                            // that were already recording are neither started nor stopped later by
                            // Cancel.
                            if (!_isCancelled && camera?.RecordingState == "Off")
                            {
                                // Start is not awaited; the camera is recorded as started right
                                // away.
                                camera.StartRecordingAsync().FireAndForget();
                                _camerasToRestore.Add(camera);
                            }
                        }
                        catch (Exception e)
                        {
                            // A failure on one camera is traced and does not stop the lookups for
                            // the others.
                            Application.Current.Trace("An error has occurred when starting recording",
                                e,
                                this);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Back button is pressed on android device
        /// </summary>
        /// <returns></returns>
        public override bool OnAndroidBackButtonPressed()
        {
            // Unlike Cancel, this neither sets _isCancelled nor stops the recordings this page
            // started.
            NavigationService.GoBackAsync().FireAndForget();
            return false;
        }

        private async void OnCommandCancelExecute()
        {
            try
            {
                // Set before anything else so that lookups completing during the rest of this
                // method no longer start recording.
                _isCancelled = true;
                Message = string.Empty;
                if (_camerasToRestore.Any())
                {
                    // Stop calls are started for each remembered camera without being awaited.
                    _camerasToRestore.ForEach(cam => cam.StopRecordingAsync());
                }
                await NavigationService.GoBackAsync();
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred when cancelling bookmark command",
                    e,
                    this);
            }
        }

        private async void OnCommandSendExecute()
        {
            try
            {
                if (_cameras != null)
                {
                    // A null message becomes empty before the replace below.
                    Message = Message ?? string.Empty;
                    // Colons become hyphens, e.g. "Door: open" is sent as "Door- open".
                    Message = Message.Replace(':', '-');
                    var addBookmarkTasks = new List<Task>();
                    // One AddBookmarkAsync per camera, all with the same message and time, started
                    // together.
                    _cameras.ForEach(cam => addBookmarkTasks.Add(cam.AddBookmarkAsync(Message, _currentTime, null)));
                    // If any bookmark fails, the exception skips GoBackAsync, so the page stays
                    // open and the catch shows an error toast.
                    await Task.WhenAll(addBookmarkTasks);
                }
                await NavigationService.GoBackAsync();
            }
            catch (Exception e)
            {
                // Logs every camera name and id with the time; when _cameras is null the lists are
                // empty.
                Application.Current.Trace("Information",
                    $"An error has occurred while " +
                    $"adding a bookmark on camera(s) {string.Join(", ", _cameras?.Select(cam => cam.Name) ?? Enumerable.Empty<string>())} ({string.Join(", ", _cameras?.Select(cam => cam.Id) ?? Enumerable.Empty<Guid>())}) at {_currentTime}", e, this);
                _toastService.DisplayLongToast(ResourcesProvider.GetString("STR_ERROR_EXECUTE_ACTION"));
            }
        }
    }
}
