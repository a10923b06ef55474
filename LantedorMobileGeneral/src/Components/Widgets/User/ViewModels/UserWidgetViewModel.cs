/*
 * View model for the user widget: given a mobile application, it shows the user logged into it and
 * lets the operator send that user a text message. SetManagedItem resolves the application and
 * takes the current user, or else the last logged user, from the entity cache. It then sets the
 * header and quick-send availability and starts loading the user's picture without waiting for it.
 * The picture is read from the caching service first, and otherwise it is fetched from the user's
 * files and stored in that service. SendCommand depends on the _user and Message state set by
 * these steps and reports the outcome with a toast.
 */
using System;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using static Lantedor.Mobile.Windows.Controls.Extensions;
using Lantedor.Mobile.Windows.Controls.Widgets.ViewModels;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Workspace.Attributes;
using Prism.Events;
using Xamarin.Forms;

namespace Lantedor.Mobile.General.Components.Widgets.User.ViewModels
{
    /// <summary>
    /// This privilege identifier is the same one that SetManagedItem checks to decide
    /// QuickSendAvailable.
    /// </summary>
    [PrivilegeUsage("{119df527-c009-4d5d-a1d0-eecfb01db92b}")]
    public sealed class UserWidgetViewModel : WidgetViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly IToastMessageService _toastService;
        private readonly ICachingService _cachingService;

        /// <summary>
        /// Set by SetManagedItem and read by the picture loader and by the send command; null means
        /// no user could be resolved, and sending is then disabled.
        /// </summary>
        private UserEntity _user;
        private string _message;
        private bool _quickSendAvailable;
        private ImageSource _userPicture;

        /// <summary>
        /// The widget offers no primary action, and ExecuteAction matches this by returning false.
        /// </summary>
        public override bool CanExecuteAction => false;
        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                SetProperty(ref _message, value);
            }
        }
        public bool QuickSendAvailable
        {
            get { return _quickSendAvailable; }
            set
            {
                SetProperty(ref _quickSendAvailable, value);
            }
        }
        public override bool IsFullScreenSupported
        {
            get { return true; }
        }

        public ActionCommand SendCommand { get; private set; }

        public ImageSource UserPicture
        {
            get
            {
                return _userPicture;
            }
            set
            {
                SetProperty(ref _userPicture, value);
            }
        }

        public UserWidgetViewModel(IWorkspaceSecurityCenterClient scClient, INavigationService navigationService,
            ICachingService cachingService, IToastMessageService toastService,
            IPageDialogService pageDialogService,
            IExternalModuleActionService externalModuleActionService)

            : base(scClient, pageDialogService, externalModuleActionService)
        {
            _navigationService = navigationService;
            _cachingService = cachingService;
            _toastService = toastService;


            // ObservesProperty re-evaluates OnSendCommandCanExecute whenever Message changes, so
            // the command becomes executable once Message is non-empty.
            SendCommand = new ActionCommand(OnSendCommandExecute, OnSendCommandCanExecute)
                .ObservesProperty(() => Message);

        }
        public override bool ExecuteAction()
        {
            return false;
        }

        public override async Task SetManagedItem(object managedItem, IEntitiesPrivileges entitiesPrivileges,
            bool isCompact = false)
        {
            // The base call always gets isCompact set to false, whatever the caller passes.
            await base.SetManagedItem(managedItem, entitiesPrivileges, isCompact: false);

            // The user is cleared first, so a previous item's user does not survive when the new
            // item has no application or no user.
            _user = null;
            var header = string.Empty;

            var app = await ExtractEntityAsync<MobileApplicationEntity>(managedItem);
            if (app != null)
            {
                header = app.Name;
                // LoggedUser is used when it is set. Guid.Empty there means nobody is logged in
                // now, and LastLoggedUser is used instead.
                var user = app.LoggedUser != Guid.Empty ? app.LoggedUser : app.LastLoggedUser;
                _user = await EntityCache.GetEntityAsync<UserEntity>(user);
                CurrentEntity = _user;
                if (_user != null)
                {
                    
                    // Quick send is allowed only when the signed-in identity holds the privilege
                    // declared on the class.
                    QuickSendAvailable = WorkspaceSecurityCenterClient.IdentityClaims.GrantedPrivileges.Contains(
                        new Guid("{119df527-c009-4d5d-a1d0-eecfb01db92b}"));
                    header = _user.Name;
                    // The header falls back from the application name to the user's Name. It
                    // becomes FirstName and LastName joined by a space only when both parts are
                    // non-empty, so a user with only a first name keeps Name.
                    if (!string.IsNullOrEmpty(_user.FirstName) && !string.IsNullOrEmpty(_user.LastName))
                    {
                        header = _user.FirstName + " " + _user.LastName;
                    }
                    // The picture loads in the background so the header shows without waiting for
                    // the download, and UserPicture updates when the load completes.
                    Lantedor.Mobile.Core.Extensions.TaskExtensions.FireAndForget(LoadUserPictureAsync());

                }

            }
            // Header is assigned even when no application was found; in that case it is the empty
            // string.
            Header = header;
        }

        private async Task LoadUserPictureAsync()
        {

            if (_user != null)
            {
                try
                {
                    var imageFileId = _user.ThumbnailId;
                    // Guid.Empty means the user has no thumbnail, and UserPicture is then left
                    // unchanged.
                    if (imageFileId != Guid.Empty)
                    {
                        ImageSource imageSource = null;
                        // The cache key is the thumbnail id with the jpg extension, so later loads
                        // of the same thumbnail are served from the caching service.
                        var key = new EntityCacheKey(imageFileId, "jpg");
                        // Without a caching service nothing is fetched, and UserPicture is set to
                        // null.
                        if (_cachingService != null)
                        {
                            var raw = await _cachingService.TryRetrieveAsync(key);
                            if (raw == null)
                            {
                                var fileCache = await _user.GetFilesCacheAsync(imageFileId);
                                raw = fileCache.Data;

                                // Only non-null data is stored in the cache.
                                if (raw != null)
                                {
                                    await _cachingService.InsertAsync(key, raw);
                                }
                            }

                            imageSource = raw.ToImageSource();
                        }

                        UserPicture = imageSource;
                    }

                }
                catch (Exception e)
                {
                    // Failures are traced and swallowed because nothing awaits this task, and the
                    // picture stays as it was.
                    Application.Current.Trace("Error occured while retrieving user's picture", e);
                }
            }
        }

        /// <summary>
        /// Sending needs both a resolved user and non-empty text.
        /// </summary>
        private bool OnSendCommandCanExecute()
        {
            return _user != null && !string.IsNullOrEmpty(Message);
        }

        /// <summary>
        /// This handler is async void because it runs as a command handler; nothing awaits it, so
        /// every exception is caught inside it.
        /// </summary>
        private async void OnSendCommandExecute()
        {
            try
            {
                if (_user != null)
                {
                    var response = await _user.SendMessageAsync(Message, null);
                    // Only HTTP 200 counts as success. Any other status shows the error toast and
                    // keeps Message, so the text can be sent again.
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        _toastService.DisplayShortToast(Resources.ResourcesProvider.GetString("STR_MESSAGE_SENT"));
                        // Clearing Message also makes the command non-executable again through
                        // ObservesProperty.
                        Message = string.Empty;
                        Application.Current.Trace("Information", "Sent a message",
                            $"Recipient: {_user.Name} ({_user.Id})");
                    }
                    else
                    {
                        _toastService.DisplayLongToast(Resources.ResourcesProvider.GetString("STR_ERROR_SENDING_MESSAGE"));
                        Application.Current.Trace("Warning", $"An error has occurred while sending message to user {_user.Name} ({_user.Id})",
                            $"Http status: {response.StatusCode}");
                    }
                }


            }
            catch (Exception e)
            {
                Application.Current.Trace($"An error has occurred while sending message to user {_user?.Name} ({_user?.Id})", e);
                _toastService.DisplayLongToast(Resources.ResourcesProvider.GetString("STR_ERROR_SENDING_MESSAGE"));
            }
        }
    }
}
