/*
 * Drives the page that shows one notification message and lets the user reply to its sender or
 * close it. InitializeAsync takes the envelope and the back-navigation flag from the page
 * parameters. OnNavigatedTo then resolves the first camera among the envelope's attached entities,
 * with its thumbnail and the action's timestamp. The constructor checks the send privilege and
 * starts camera setup in the background. Snapshots taken with Plugin.Media collect as JPEG bytes.
 * When one exists at send time, the reply goes out as an RTF document with the first picture
 * embedded as hex, wrapped in JSON; otherwise the plain reply text is sent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Envelopes;
using static Lantedor.Mobile.Interfaces.Pages.Message;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Workspace.Components.Envelopes;
using Newtonsoft.Json;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;

namespace Lantedor.Mobile.General.Pages.ViewModels
{
    /// <summary>
    /// Envelope is set once in InitializeAsync and then read by every command, while _attachements
    /// is shared between the snapshot command (which appends) and the quick reply command (which
    /// reads and clears).
    /// </summary>
    public sealed class MessagePageViewModel : PageViewModelBase
    {
        #region Properties

        /// <summary>
        /// First camera found among the envelope's attached entities. It is null when none extracts
        /// as a CameraEntity, and it is only looked up when a thumbnail manager is injected.
        /// </summary>
        public CameraEntity FirstCam
        {
            get => _firstCam;
            set => SetProperty(ref _firstCam, value);
        }

        /// <summary>
        /// Only filled for ActionEnvelope messages, from the action's timestamp.
        /// </summary>
        public string FirstCamTimeStamp
        {
            get => _firstCamTimeStamp;
            set => SetProperty(ref _firstCamTimeStamp, value);
        }

        /// <summary>
        /// The can-execute check of QuickReplyCommand reads Envelope.SourceEntity directly, so this
        /// is expected to be set before that command is evaluated.
        /// </summary>
        public NotificationEnvelopeBase Envelope
        {
            get => _envelope;
            set => SetProperty(ref _envelope, value);
        }

        /// <summary>
        /// Message to quick reply
        /// </summary>
        public string ReplyText
        {
            get => _replyText;
            set => SetProperty(ref _replyText, value);
        }

        /// <summary>
        /// Return to the initial page instead of the main page if true
        /// </summary>
        public bool DirectNavigation
        {
            // Passed as the second argument of GoBackAsync when the Done command leaves the page.
            get => _directNavigation;
            set => SetProperty(ref _directNavigation, value);
        }

        /// <summary>
        /// True if a camera is available on this device
        /// </summary>
        public bool IsSnapshotSupported
        {
            // Stays false unless the MessageSnapshots advanced setting is on and Plugin.Media
            // initializes with a usable camera. It may turn true after construction, because the
            // setup is not awaited.
            get => _isSnapshotSupported;
            set => SetProperty(ref _isSnapshotSupported, value);
        }

        public ImageSource ThumbnailImageSource
        {
            get => _thumbnailImageSource;
            set => SetProperty(ref _thumbnailImageSource, value);
        }

        /// <summary>
        /// True if the user has the privilege to send message.
        /// </summary>
        public bool CanSendMessages
        {
            get => _canSendMessages;
            set => SetProperty(ref _canSendMessages, value);
        }

        /// <summary>
        /// Displays the camera's video in a new page.
        /// </summary>
        public ActionCommand DisplayCameraCommand { get; }

        /// <summary>
        /// Deletes the message from the server mailbox.
        /// </summary>
        public ActionCommand<bool?> DoneCommand { get; }

        /// <summary>
        /// Sends a quick reply message to the sender.
        /// </summary>
        public ActionCommand QuickReplyCommand { get; }

        /// <summary>
        /// Open the default camera application to take a snapshot and send it with the message.
        /// </summary>
        public ActionCommand TakeSnapshotCommand { get; }

        #endregion

        #region Constructors

        /// <summary>
        /// Besides storing the services, this computes CanSendMessages once from the granted
        /// privileges. It binds each command to its handler, and QuickReplyCommand re-evaluates its
        /// can-execute whenever ReplyText changes.
        /// </summary>
        public MessagePageViewModel(IWorkspaceSecurityCenterClient workspaceSecurityCenterClient
            , INavigationService navigationService
            , IPageDialogService pageDialogService
            , IMailboxService mailboxService
            , IToastMessageService toastService
            , IThumbnailManager thumbnailManager
            , ITimeFormatService timeFormatService
            , ICameraExtractorService cameraExtractorService)
            : base(navigationService)
        {
            _workspaceSecurityCenterClient = workspaceSecurityCenterClient;
            _pageDialogService = pageDialogService;
            _mailboxService = mailboxService;
            _thumbnailManager = thumbnailManager;
            _toastService = toastService;
            _timeFormatService = timeFormatService;
            _cameraExtractorService = cameraExtractorService;

            Title = ResourcesProvider.GetString("STR_MESSAGE");
            // Computed once from the identity claims at construction; later privilege changes are
            // not reflected.
            CanSendMessages = _workspaceSecurityCenterClient.IdentityClaims.GrantedPrivileges.Contains(new Guid("{119df527-c009-4d5d-a1d0-eecfb01db92b}"));

            DisplayCameraCommand = new ActionCommand(OnDisplayCameraExecute);
            DoneCommand = new ActionCommand<bool?>(OnDoneCommandExecute);
            QuickReplyCommand = new ActionCommand(OnQuickReplyCommandExecute, OnQuickReplyCommandCanExecute).ObservesProperty(() => ReplyText);
            TakeSnapshotCommand = new ActionCommand(OnCommandTakeSnapshotExecute);
            // Not awaited, so the page can appear before IsSnapshotSupported is known; the
            // property change notifies bindings when setup finishes.
            InitializeCameraAsync().FireAndForget();
        }

        #endregion

        #region Inherited Methods

        /// <summary>
        /// Relies on InitializeAsync having set Envelope. Messages without attached entities skip
        /// all lookups. FirstCam must be resolved before the thumbnail, which is requested with its
        /// id. Any exception is traced and skips the remaining steps, leaving earlier properties as
        /// already set.
        /// </summary>
        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);
            
            if (Envelope?.AttachedEntities?.Count > 0)
            {
                try
                {
                    if (_thumbnailManager != null)
                    {
                        FirstCam = await GetFirstCameraAsync(Envelope.AttachedEntities);
                        ThumbnailImageSource = await GetThumbnailAsync(FirstCam);
                    }

                    if (Envelope is ActionEnvelope actionEnvelope)
                    {
                        FirstCamTimeStamp = _timeFormatService.ToSmartDateTimeString(actionEnvelope.Action?.Timestamp);
                    }
                }
                catch (Exception ex)
                {
                    Application.Current.Trace("Error while trying to generate thumbnail", ex, methodName: nameof(OnNavigatedTo));
                }
            }
        }

        /// <summary>
        /// Only a Parameters instance is read. An envelope that is not a NotificationEnvelopeBase
        /// becomes null here, and then the title also becomes null.
        /// </summary>
        public override async Task InitializeAsync(NavigationParameters parameters)
        {
            await base.InitializeAsync(parameters);

            if (parameters is Parameters pageParameters)
            {
                Envelope = pageParameters.Envelope as NotificationEnvelopeBase;
                DirectNavigation = pageParameters.DirectNavigation;
                Title = Envelope?.SourceName;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Fetches the attached entities with only the fields in _cameraFields, lets the extractor
        /// pick out cameras, and keeps the first. It returns null when the list is empty or the
        /// first item is not a CameraEntity.
        /// </summary>
        private async Task<CameraEntity> GetFirstCameraAsync(IEnumerable<Guid> entities)
        {
            var allEntities = await _workspaceSecurityCenterClient.GetEntitiesAsync<Entity>(entities, _cameraFields);
            var cameraEntities = await _cameraExtractorService.ExtractCamerasAsync(allEntities);
            var camera = cameraEntities.FirstOrDefault();

            if (camera is CameraEntity cameraEntity)
            {
                return cameraEntity;
            }

            return null;
        }

        /// <summary>
        /// Returns null when no manager is injected or the manager returns no thumbnail. The
        /// request is keyed by the camera id and its thumbnail id.
        /// </summary>
        private async Task<ImageSource> GetThumbnailAsync(CameraEntity camera)
        {
            if (_thumbnailManager == null)
            {
                return null;
            }

            var thumbnail = await _thumbnailManager.FetchThumbnailAsync(new ThumbnailRequest(camera.Id, camera.ThumbnailId));
            return thumbnail?.ToImageSource();
        }

        private async Task InitializeCameraAsync()
        {
            //Initialize Plugin.Media (Camera) only when the feature is enabled. Plugin.Media asks for permission and it would be more work to manage the denied state.
            bool isFeatureEnabled = _workspaceSecurityCenterClient.AdvancedSettings.ContainsKeyWithValue("MessageSnapshots", true);
            if (isFeatureEnabled)
            {
                try
                {
                    await CrossMedia.Current.Initialize();
                    // Both a present camera and photo-taking support are required. For example, a
                    // device with a camera that cannot take photos stays unsupported.
                    IsSnapshotSupported = CrossMedia.Current.IsCameraAvailable && CrossMedia.Current.IsTakePhotoSupported;
                }
                catch (Exception ex)
                {
                    // On failure IsSnapshotSupported keeps its false value, so the snapshot
                    // command later shows the no-camera alert.
                    Application.Current.Trace("Unable to initialize camera", ex);
                }
            }
        }

        /// <summary>
        /// Builds a RTF message with the first picture included
        /// </summary>
        /// <param name="message">Message to send</param>
        /// <param name="jpeg">Jpeg image to include from the beginning</param>
        /// <returns></returns>
        private string BuildRtfMessage(string message, byte[] jpeg)
        {
            // Pre-sizes the builder: RTF header plus text plus footer plus 256 spare characters.
            // It adds two hex characters per JPEG byte and a line-break allowance; a 3000-byte
            // JPEG adds 6000 + 100.
            int capacity = @"{\rtf1\ansi\pard\f0".Length + message.Length + @"}\par}".Length + 256;
            if (jpeg != null)
            {
                capacity += (jpeg.Length * 2);
                capacity += ((jpeg.Length * 2) / 60);
            }

            var sb = new StringBuilder(capacity);
            sb.AppendLine(@"{\rtf1\ansi\pard\f0");
            sb.AppendLine(message);

            if (jpeg != null)
            {
                // When the frame size cannot be read, the picture is left out entirely and only
                // the text is wrapped in RTF.
                if (TryExtractImageSize(jpeg, out var height, out var width))
                {
                    int widthTwips = ConvertPixelsToTwips(width);
                    int heightTwips = ConvertPixelsToTwips(height);
                    // \jpegblip marks the hex data that follows as JPEG, and picwgoal/pichgoal
                    // give the desired display size in twips, as RTF expects.
                    sb.AppendLine(@"\par\pard {\pict\jpegblip\picwgoal" + widthTwips + @"\pichgoal" + heightTwips);
                    for (int i = 0; i < jpeg.Length; ++i)
                    {
                        // Starts a new line after every 60 bytes (120 hex characters), never
                        // before the first byte.
                        if (i != 0 && (i % 60) == 0)
                        {
                            sb.AppendLine();
                        }

                        // Each byte becomes two lowercase hex digits, for example 0xD8 becomes
                        // "d8".
                        sb.AppendFormat("{0:x2}", jpeg[i]);
                    }
                    sb.AppendLine("}");
                    sb.AppendLine();
                }
            }

            sb.AppendLine(@"}\par}");
            return sb.ToString();
        }

        /// <summary>
        /// Converts from pixels to twips (check http://msdn.microsoft.com/en-us/library/aa140277%28v=office.10%29.aspx#wordrtfune_topic9)
        /// </summary>
        /// <param name="pixels">Pixel value to convert to twips</param>
        /// <returns>Converted twips value</returns>
        private static int ConvertPixelsToTwips(int pixels)
        {
            const int twipsToInch = 1440;
            const int pixelPerInch = 96; // Ideally we should be at 90 or 96 dpi

            // 1440 / 96 gives 15 twips per pixel, so a 2000-pixel side becomes 30000 twips; the
            // double division keeps the ratio exact before truncation.
            return (int)((pixels * ((double)twipsToInch / pixelPerInch)));
        }

        /// <summary>
        /// With no snapshot the raw ReplyText is returned. Otherwise only the first collected JPEG
        /// is embedded, even if several snapshots were taken.
        /// </summary>
        private string FormatMessage()
        {
            var message = ReplyText;

            if (_attachements.Count > 0)
            {
                FormattedMessagePackage package = new FormattedMessagePackage();
                package.Format = "application/rtf";
                var firstPicture = _attachements.FirstOrDefault();
                var formattedMessage = BuildRtfMessage(ReplyText, firstPicture);
                package.Messsage = formattedMessage;

                // Newtonsoft serializes the package with its property names, producing an object
                // with Format and Messsage keys; this string is what the size check and the send
                // use.
                message = JsonConvert.SerializeObject(package);
            }

            return message;
        }

        /// <summary>
        /// Takes a picture using the default device's camera application.
        /// </summary>
        private async Task TakeSnapshotAsync()
        {
            // Shows an alert instead of opening the camera when setup did not succeed or the
            // MessageSnapshots setting is off.
            if (!IsSnapshotSupported)
            {
                await _pageDialogService.DisplayAlertAsync(ResourcesProvider.GetString("STR_ERROR"), ResourcesProvider.GetString("STR_NO_CAMERA_AVAILABLE"), ResourcesProvider.GetString("STR_OK"));
                return;
            }

            //Limit the size of the image to keep byte array size small to avoid memory issue. Messages cannot be transmitted at bigger size.
            StoreCameraMediaOptions options = new StoreCameraMediaOptions
                                              {
                                                  CompressionQuality = 75,
                                                  CustomPhotoSize = 20,
                                                  DefaultCamera = CameraDevice.Rear,
                                                  Directory = "Camera",
                                                  SaveToAlbum = false,
                                                  MaxWidthHeight = 2000,
                                                  PhotoSize = PhotoSize.MaxWidthHeight
                                              };

            // A null result adds no attachment.
            var photo = await CrossMedia.Current.TakePhotoAsync(options);
            if (photo != null)
            {
                var stream = photo.GetStream();
                // Rewinds the photo stream, copies it into a byte array and disposes the photo
                // before appending. Because this runs later on the main thread, the attachment may
                // not yet be in the list when TakeSnapshotAsync returns.
                void UpdateAttachements()
                {
                    byte[] buffer;
                    using (var memoryStream = new MemoryStream())
                    {
                        stream.Position = 0;
                        stream.CopyTo(memoryStream);
                        photo.Dispose();
                        buffer = memoryStream.ToArray();
                    }

                    _attachements.Add(buffer);
                }

                // stream cannot be accessed from another thread
                // https://github.com/xamarin/Xamarin.Forms/issues/6645
                Device.BeginInvokeOnMainThread(UpdateAttachements);
            }
        }

        /// <summary>
        /// Scans byte pairs for FF C0, the baseline start-of-frame marker. In that segment, after
        /// the marker, come a 2-byte length, a 1-byte precision, then big-endian height and width.
        /// Only this marker is searched, so a JPEG without it returns false.
        /// </summary>
        private static bool TryExtractImageSize(byte[] jpeg, out int height, out int width)
        {
            height = 0;
            width = 0;
            bool found = false;
            int offset = 0;

            do
            {
                if (jpeg[offset] == 0xFF && jpeg[offset + 1] == 0xC0)
                {
                    found = true;
                    break;
                }

                offset++;
            }
            while (offset + 1 < jpeg.Length);

            // Requires the last width byte, eight bytes past the marker, to lie inside the array.
            // If the marker is found too close to the end, the method still returns true with zero
            // sizes.
            if (found && (offset + 8) < jpeg.Length)
            {
                // Moves onto the precision byte, so the next four bytes are height then width. For
                // example, 07 D0 0F A0 gives height 2000 and width 4000.
                offset += 4;
                height = jpeg[offset + 1];
                height = (height << 8) + jpeg[offset + 2];
                width = jpeg[offset + 3];
                width = (width << 8) + jpeg[offset + 4];
            }

            return found;
        }

        #endregion

        #region Private Types

        /// <summary>
        /// Body sent in place of plain text when a snapshot is attached: Format names the content
        /// type and Messsage carries the RTF document.
        /// </summary>
        private sealed class FormattedMessagePackage
        {
            /// <summary>
            /// 1048576 is 1024 × 1024. The quick reply compares it to the character count of the
            /// final message string.
            /// </summary>
            public const int MaximumMessageLength = 1048576;

            public string Format { get; set; }
            public string Messsage { get; set; }
        }

        #endregion

        #region Event Trigger Methods

        /// <summary>
        /// As an async void handler, this catches every exception itself. Camera permission
        /// failures get their own toast, and anything else gets the generic action error.
        /// </summary>
        private async void OnCommandTakeSnapshotExecute()
        {
            try
            {
                await TakeSnapshotAsync();
                Application.Current.Trace("Information", "A picture has been taken", string.Empty, this);
            }
            catch (MediaPermissionException mpex)
            {
                Application.Current.Trace("No camera permission(s)", mpex);
                _toastService.DisplayLongToast(ResourcesProvider.GetString("STR_ERROR_CAMERAPERMISSIONS"));
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while taking picture", e, this);
                _toastService.DisplayLongToast(ResourcesProvider.GetString("STR_ERROR_EXECUTE_ACTION"));
            }
        }

        /// <summary>
        /// Envelopes that do not support video do nothing.
        /// </summary>
        private void OnDisplayCameraExecute()
        {
            if (Envelope is IVideoNotificationEnvelope videoEnvelope)
            {
                videoEnvelope.PlayVideo();
            }
        }

        /// <summary>
        /// True deletes the message on the server before going back, while false or null only
        /// navigates back. ConfigureAwait(true) keeps navigation on the UI context. If deletion
        /// fails, the user stays on the page with an error toast.
        /// </summary>
        private async void OnDoneCommandExecute(bool? delete)
        {
            try
            {
                if (delete.HasValue && delete.Value)
                {
                    await _mailboxService.DestroyAsync(Envelope).ConfigureAwait(true);
                }

                Application.Current.Trace("Information", "Message deleted", string.Empty, this);
                await NavigationService.GoBackAsync(null, DirectNavigation);
            }
            catch (Exception ex)
            {
                Application.Current.Trace("Unable to delete message", ex);
                _toastService.DisplayLongToast(ResourcesProvider.GetString("STR_ERROR_EXECUTE_ACTION"));
            }
        }

        /// <summary>
        /// Sources that are not users do nothing. After a 200 OK, ReplyText and the attachments are
        /// cleared, and clearing the text also disables this command. Any other status keeps both,
        /// so the user can retry.
        /// </summary>
        private async void OnQuickReplyCommandExecute()
        {
            try
            {
                if (Envelope.SourceEntity is UserEntity user)
                {
                    var message = FormatMessage();
                    var messageSize = message.Length;

                    // Oversized messages are rejected locally before any request is made; embedded
                    // hex roughly doubles a picture's byte size.
                    if (messageSize > FormattedMessagePackage.MaximumMessageLength)
                    {
                        await _pageDialogService.DisplayAlertAsync(ResourcesProvider.GetString("STR_ERROR"), ResourcesProvider.GetString("STR_MESSAGE_TOO_BIG"), ResourcesProvider.GetString("STR_OK"));
                        return;
                    }

                    var response = await user.SendMessageAsync(message, null).ConfigureAwait(true);
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        _toastService.DisplayShortToast(ResourcesProvider.GetString("STR_MESSAGE_SENT"));
                        Application.Current.Trace("Information", "Message sent", $"Recipient: {user.Name} ({user.Id})", this);
                        ReplyText = string.Empty;
                        _attachements.Clear();
                    }
                    else
                    {
                        _toastService.DisplayLongToast(ResourcesProvider.GetString("STR_ERROR_SENDING_MESSAGE"));
                        Application.Current.Trace("Warning", "An error has occurred while sending message", string.Empty, this);
                    }
                }

                
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while sending message", e, this);
                _toastService.DisplayLongToast(ResourcesProvider.GetString("STR_ERROR_SENDING_MESSAGE"));
            }
        }

        /// <summary>
        /// Enabled only for user senders with non-empty reply text; the ObservesProperty binding
        /// re-runs this check when ReplyText changes.
        /// </summary>
        private bool OnQuickReplyCommandCanExecute()
        {
            var user = Envelope.SourceEntity as UserEntity;
            return user != null && !string.IsNullOrEmpty(ReplyText);
        }

        #endregion

        #region Fields and Constants

        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        private readonly IMailboxService _mailboxService;
        private readonly IToastMessageService _toastService;
        private readonly IThumbnailManager _thumbnailManager;
        private readonly IPageDialogService _pageDialogService;
        private readonly ITimeFormatService _timeFormatService;
        private readonly ICameraExtractorService _cameraExtractorService;

        private CameraEntity _firstCam;
        private string _firstCamTimeStamp;
        private NotificationEnvelopeBase _envelope;
        private string _replyText;
        private bool _directNavigation;
        private bool _isSnapshotSupported;
        private ImageSource _thumbnailImageSource;
        private bool _canSendMessages;

        /// <summary>
        /// JPEG bytes appended on the main thread by each snapshot and cleared only after a
        /// successful send; only the first entry is embedded.
        /// </summary>
        private readonly List<byte[]> _attachements = new List<byte[]>();

        /// <summary>
        /// Fields requested for the attached entities so the camera extractor and thumbnail request
        /// have the data they read.
        /// </summary>
        private readonly string[] _cameraFields =
        {
            "ThumbnailId",
            "Maintenance",
            "RunningState",
            "CameraSubType"
        };

        #endregion
    }
}
