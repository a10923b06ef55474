/*
 * Backs a form for filing a new incident. The page is opened with a location and a title, the user
 * edits the fields and may add photos, and Save sends the fields to the incident service and then
 * navigates back. InitializeAsync copies the navigation parameters in and asks the service whether
 * attachments can be offered. Photos come from the media plugin, are copied into memory and are
 * appended to Images on the UI thread, and RemoveAttachmentCommand takes them out again.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;

namespace Lantedor.Mobile.Correlation.Pages.ViewModels
{
    public sealed class CreateIncidentPageViewModel : PageViewModelBase
    {
        private readonly IIncidentService _incidentService;
        private readonly IToastMessageService _toastService;
        private readonly IPageDialogService _pageDialogService;

        private bool _areAttachmentsAvailable;
        private string _description;
        private readonly ObservableCollection<ImageSource> _images;
        /// <summary>
        /// Starts true, so the incident includes cameras unless the user turns the option off; it
        /// becomes the last argument of CreateIncident.
        /// </summary>
        private bool _includeCameras;
        /// <summary>
        /// Nothing in this class sets it, so it stays false until something outside does; while it
        /// is false, TakeSnapshotAsync shows the no-camera alert instead of opening the camera.
        /// </summary>
        private bool _isSnapshotSupported;
        private string _title;

        public CreateIncidentPageViewModel(
            INavigationService navigationService,
            IIncidentService incidentService,
            IToastMessageService toastService,
            IPageDialogService pageDialogService)
            : base(navigationService)
        {
            _incidentService = incidentService;
            _toastService = toastService;
            _pageDialogService = pageDialogService;
            _areAttachmentsAvailable = false;
            _images = new ObservableCollection<ImageSource>();
            _includeCameras = true;

            SaveCommand = new ActionCommand(OnCommandSaveExecute);
            TakePictureCommand = new ActionCommand(OnCommandTakePictureExecute);
            RemoveAttachmentCommand = new ActionCommand<ImageSource>(OnCommandRemoveAttachmentExecute);

            // Taken once in UTC when the view model is built, so the incident records when the
            // form was opened, not when Save was pressed.
            Timestamp = DateTime.UtcNow;
        }

        public bool AreAttachmentsAvailable
        {
            get { return _areAttachmentsAvailable; }
            set { SetProperty(ref _areAttachmentsAvailable, value); }
        }

        public string Description
        {
            get { return _description; }
            set { SetProperty(ref _description, value); }
        }

        public ObservableCollection<ImageSource> Images
        {
            get { return _images; }
        }

        public bool IncludeCameras
        {
            get { return _includeCameras; }
            set { SetProperty(ref _includeCameras, value); }
        }

        public bool IsSnapshotSupported
        {
            get => _isSnapshotSupported;
            set => SetProperty(ref _isSnapshotSupported, value);
        }

        /// <summary>
        /// Only InitializeAsync assigns it; if the parameters are of another type, it keeps its
        /// default.
        /// </summary>
        public GeoCoordinate Location { get; private set; }

        public DateTime Timestamp { get; }

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        public ActionCommand SaveCommand { get; }

        public ActionCommand TakePictureCommand { get; }

        public ActionCommand<ImageSource> RemoveAttachmentCommand { get; }

        /// <summary>
        /// Returns the service's task without awaiting it, so a failure reaches whoever awaits,
        /// which is OnCommandSaveExecute.
        /// </summary>
        public Task<Guid> CreateIncident()
        {
            return _incidentService.CreateIncident(Location, Title, Description, Timestamp, null, IncludeCameras);
        }

        private async Task TakeSnapshotAsync()
        {
            if (IsSnapshotSupported == false)
            {
                await _pageDialogService.DisplayAlertAsync(global::Lantedor.Resources.ResourcesProvider.GetString("STR_ERROR"),
                    global::Lantedor.Resources.ResourcesProvider.GetString("STR_NO_CAMERA_AVAILABLE"),
                    global::Lantedor.Resources.ResourcesProvider.GetString("STR_OK"));
                return;
            }

            // The larger side of each photo is limited to 2000 pixels and compression quality is
            // 75; the rear camera is the default and the photo is not saved to the device album.
            var storeCameraMediaOptions = new StoreCameraMediaOptions
            {
                CompressionQuality = 75,
                CustomPhotoSize = 20,
                DefaultCamera = CameraDevice.Rear,
                SaveToAlbum = false,
                MaxWidthHeight = 2000,
                PhotoSize = PhotoSize.MaxWidthHeight,
                Directory = "Camera"
            };

            // A null result means no photo came back, and nothing is added.
            var photoPicker = await CrossMedia.Current.TakePhotoAsync(storeCameraMediaOptions);

            if (photoPicker != null)
            {
                // The stream is read only inside the posted action, and photoPicker is disposed
                // there after the copy, so the finished image must not refer to pStream.
                var pStream = photoPicker.GetStream();

                Action pFunc = () =>
                {
                    byte[] raw;
                    ImageSource result;

                    // Copy stream content to a byte array to use after the stream isn't valid anymore.
                    using (var memoryStream = new MemoryStream())
                    {
                        // Rewinds to the start so the copy holds the whole photo whatever the
                        // stream's position was.
                        pStream.Position = 0;
                        pStream.CopyTo(memoryStream);
                        photoPicker.Dispose();

                        raw = memoryStream.ToArray();

                        // Create the ImageSource from a factory method using the byte array instead of the stream.
                        result = ImageSource.FromStream(() => new MemoryStream(raw));
                    }

                    // Images is bound to the view, which is why this add runs inside the action
                    // posted to the main thread.
                    _images.Add(result);
                };

                // Ensure this operation occurs on the main (UI) thread
                Device.BeginInvokeOnMainThread(pFunc);
            }
        }

        /// <summary>
        /// Location and Title are copied only when the parameters are a CreateIncident.Parameters,
        /// but AreAttachmentsAvailable is queried either way.
        /// </summary>
        public override async Task InitializeAsync(NavigationParameters parameters)
        {
            await base.InitializeAsync(parameters);

            if (parameters is Pages.CreateIncident.Parameters pageParameters)
            {
                Location = pageParameters.Location;
                Title = pageParameters.Title;
            }

            AreAttachmentsAvailable = await _incidentService.AreAttachmentsAvailable();
        }

        /// <summary>
        /// As an async void handler it has to catch everything itself. It navigates back only after
        /// CreateIncident succeeds, and a failure in either step is traced and shown as a toast
        /// while the page stays open with its input.
        /// </summary>
        private async void OnCommandSaveExecute()
        {
            try
            {
                await CreateIncident();
                await NavigationService.GoBackAsync();
            }
            catch (Exception ex)
            {
                // Log it and show a toast
                Application.Current.Trace("An error has occurred while saving incident", ex, this, "OnCommandSaveExecute");
                _toastService.DisplayLongToast(global::Lantedor.Resources.ResourcesProvider.GetString("STE_UNABLE_CREATE_INCIDENT"));
            }
        }

        private async void OnCommandTakePictureExecute()
        {
            try
            {
                await TakeSnapshotAsync();
                // This is also written when the camera is unsupported or no photo came back, since
                // TakeSnapshotAsync returns normally in those cases.
                Application.Current.Trace("Information", "A picture has been taken", string.Empty, this, "OnCommandTakePictureExecute");
            }
            catch (MediaPermissionException pEx)
            {
                // Catching the permission case before the general handler gives a missing camera
                // permission its own message.
                Application.Current.Trace("No camera permission(s)", pEx, null, "OnCommandTakePictureExecute");
                _toastService.DisplayLongToast(global::Lantedor.Resources.ResourcesProvider.GetString("STR_ERROR_CAMERAPERMISSIONS"));
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while taking picture", e, this, "OnCommandTakePictureExecute");
                _toastService.DisplayLongToast(global::Lantedor.Resources.ResourcesProvider.GetString("STR_ERROR_EXECUTE_ACTION"));
            }
        }

        private void OnCommandRemoveAttachmentExecute(ImageSource imageSource)
        {
            // Removes the first matching entry; an item that is not in the collection is ignored.
            _images.Remove(imageSource);
        }
    }
}
