/*
 * Drives the side navigation menu. It builds a two-level list of main-menu groups and pages from
 * the workspace, tracks which entry is selected, and exposes commands for the profile menu, hot
 * actions, threat levels, live streaming, settings, inbox and feedback. The constructor wires the
 * commands and event handlers and then starts Initialize. Initialize sets feature flags from the
 * security client and launches the credential, menu, picture and streaming loaders as unawaited
 * background tasks. Those loaders share the entity monitor held in _entityCache, which is rebuilt
 * whenever workspace modules load and is disposed in Destroy. Selection flows from commands
 * through SelectItemOption into SelectedItem, whose setter raises SelectionChanged unless an
 * internal reselection has asked to skip it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using DryIoc;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Permissions;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces;
using Lantedor.Mobile.Interface.Configuration;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Enumerations;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Manager;
using Lantedor.Sdk.Rest.Client.Client.Model;
using static Lantedor.Sdk.Rest.Client.Client.Model.Entity;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Workspace;
using Lantedor.Workspace.Attributes;
using Lantedor.Workspace.Pages;
using Plugin.Fingerprint.Abstractions;
using Plugin.Media;
using Xamarin.Forms;
using ILogonService = Lantedor.Mobile.Interfaces.Services.ILogonService;

namespace Lantedor.Mobile.Application.Pages.Menu.ViewModels
{
    using Application = Xamarin.Forms.Application;

    /// <summary>
    /// The two privilege identifiers listed here are also checked at runtime. The first gates the
    /// change-picture entry of the profile menu. The second is one of the two conditions for
    /// SupportsNewWanted.
    /// </summary>
    [PrivilegeUsage("3e421c07-625b-4fd8-9fcf-4a40304fbebd", "{ae37ad50-b1a9-11e2-9e96-0800200c9a66}")]
    public sealed class SideMenuPageViewModel : PageViewModelBase
    {
        #region Fields

        //Dictionary structure to improve the search performance
        private readonly Dictionary<Guid, SideMenuOption> _items = new Dictionary<Guid, SideMenuOption>();
        /// <summary>
        /// Group entries keyed by the group page's unique id. Every group is also stored in _items,
        /// so removing a group must touch both dictionaries. After InitializeMenu, only groups that
        /// received at least one visible child remain.
        /// </summary>
        private readonly Dictionary<Guid, SideMenuOption> _groups = new Dictionary<Guid, SideMenuOption>();

        private readonly IBiometricsService _biometricsService;
        private readonly IWorkspace _workspace;
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        private readonly ICachingService _cachingService;
        private readonly ILogonService _logonService;
        private readonly ILoginHistory _loginHistory;
        private readonly IToastMessageService _toastService;
        private readonly IPageDialogService _pageDialogService;
        private readonly IQrScanningService _qrScanningService;

        private readonly IContainer _container;
        private readonly IPermissionsService _permissionService;
        private readonly ICameraService _cameraService;
        private readonly IThreatLevelService _threatLevelService;
        private readonly IDevicePhotoMediaService _devicePhotoMediaService;
        private readonly IPersistentSettingsService _persistentSettingsService;
        private readonly IPictureService _pictureService;
        /// <summary>
        /// Set just before an internal reselection so that OnSelectedItemChanged swallows exactly
        /// one change without raising SelectionChanged. It is reset by the next SelectedItem
        /// assignment.
        /// </summary>
        private bool _ignoreNextSelection;
        /// <summary>
        /// Entity monitor shared by the credential, picture, hot-action and profile-menu lookups.
        /// It is replaced on every Initialize and disposed when modules reload or the view model is
        /// destroyed.
        /// </summary>
        private IEntityCacheTask _entityCache;
        private string _directory = string.Empty;
        private IUserEntity _currentUser;
        private bool _isProfileMenuVisible;
        private SideMenuOption _selectedItem;
        private bool _enableStreaming;
        private bool _isHotActionEnabled = false;
        private bool _isThreatLevelVisible = false;
        private bool _isThreatLevelEnabled = false;
        private bool _isStreaming;
        private string _username = string.Empty;
        private ImageSource _userPicture;
        private IMailboxService _mailboxService;

        #endregion Fields

        #region Events

        /// <summary>
        /// Raised for each SelectedItem assignment that is not flagged by _ignoreNextSelection, and
        /// carries the newly selected item.
        /// </summary>
        public event EventHandler<SelectedItemChangedEventArgs> SelectionChanged;

        /// <summary>
        /// Raised before the menu hands control to another page or to logoff, and also when the
        /// already selected item is chosen again.
        /// </summary>
        public event EventHandler NavigatingAway;

        /// <summary>
        /// Raised once per InitializeMenu run, after the root list and the button flags are set and
        /// before the home page or the previous page is selected.
        /// </summary>
        public event EventHandler MenuInitialized;

        #endregion Events

        #region Properties

        /// <inheritdoc />
        public ActionCommand SendFeedbackCommand { get; }

        /// <inheritdoc />
        public ActionCommand ShowLiveStreamCommand { get; }

        /// <inheritdoc />
        public ActionCommand ShowSettingsCommand { get; }

        /// <inheritdoc />
        public ActionCommand ShowInboxCommand { get; }

        /// <inheritdoc />
        public ActionCommand ShowProfileMenuCommand { get; }

        /// <inheritdoc />
        public ActionCommand ShowThreatLevelsCommand { get; }

        /// <inheritdoc />
        public ActionCommand ShowHotActionsCommand { get; }

        /// <inheritdoc />
        public ActionCommand CancelCommand { get; }

        /// <inheritdoc />
        public ActionCommand<SideMenuOption> SelectItemOptionCommand { get; set; }

        /// <inheritdoc />
        public ActionCommand<SideMenuFunction> SelectItemFunctionCommand { get; set; }

        /// <inheritdoc />
        public ObservableCollection<SideMenuOption> MenuItemOptions { get; } = new ObservableCollection<SideMenuOption>();

        /// <inheritdoc />
        public ObservableCollection<SideMenuFunction> ProfileMenuItemFunctions { get; } = new ObservableCollection<SideMenuFunction>();

        /// <inheritdoc />
        public bool IsProfileMenuVisible
        {
            get => _isProfileMenuVisible;
            set => SetProperty(ref _isProfileMenuVisible, value);
        }

        /// <inheritdoc />
        public SideMenuOption SelectedItem
        {
            get => _selectedItem;
            set
            {
                // OnSelectedItemChanged runs even when SetProperty finds the value unchanged, so
                // reassigning the current item still raises SelectionChanged.
                SetProperty(ref _selectedItem, value);
                OnSelectedItemChanged();
            }
        }

        /// <inheritdoc />
        public LoginInfo CurrentLoginInfo => _loginHistory.Find(Directory, _currentUser?.Name);

        /// <inheritdoc />
        public string Directory
        {
            get => _directory;
            set
            {
                SetProperty(ref _directory, value);
                // CurrentLoginInfo is looked up from Directory and the current user's name, so it
                // has to be re-announced whenever the directory changes.
                RaisePropertyChanged(nameof(CurrentLoginInfo));
            }
        }

        /// <inheritdoc />
        public bool EnableStreaming
        {
            get => _enableStreaming;
            set => SetProperty(ref _enableStreaming, value);
        }

        /// <inheritdoc />
        public bool IsHotActionEnabled
        {
            get => _isHotActionEnabled;
            set => SetProperty(ref _isHotActionEnabled, value);
        }

        /// <inheritdoc />
        public bool IsThreatLevelVisible
        {
            get => _isThreatLevelVisible;
            set => SetProperty(ref _isThreatLevelVisible, value);
        }

        /// <inheritdoc />
        public bool IsThreatLevelEnabled
        {
            get => _isThreatLevelEnabled;
            set => SetProperty(ref _isThreatLevelEnabled, value);
        }

        /// <inheritdoc  />
        public bool IsStreaming
        {
            get => _isStreaming;
            set => SetProperty(ref _isStreaming, value);
        }

        /// <inheritdoc />
        public string Username
        {
            get => _username;
            set
            {
                SetProperty(ref _username, value);
                // InitializeCredentials assigns Username right after loading _currentUser, whose
                // Name feeds CurrentLoginInfo, so the computed value is refreshed at that point.
                RaisePropertyChanged(nameof(CurrentLoginInfo));
            }
        }

        /// <inheritdoc />
        public ImageSource UserPicture
        {
            get => _userPicture;
            set => SetProperty(ref _userPicture, value);
        }

        /// <inheritdoc />
        public IMailboxService Mailbox
        {
            get => _mailboxService;
            set => SetProperty(ref _mailboxService, value);
        }

        /// <inheritdoc />
        public bool IsHotActionsHidden { get => _isHotActionsHidden; set => SetProperty(ref _isHotActionsHidden, value); }

        /// <summary>
        /// True only when the licence-plate feature is enabled and the identity holds the matching
        /// privilege. It makes the hot-action button available and adds an entry to its action
        /// sheet.
        /// </summary>
        public bool SupportsNewWanted { get; private set; }
        /// <summary>
        /// Read from an advanced setting during Initialize. Like SupportsNewWanted, it enables the
        /// hot-action button and adds a QR scan entry to the sheet.
        /// </summary>
        public bool SupportsQrCode { get; private set; }

        #endregion Properties

        #region Methods
        /// <inheritdoc />
        public SideMenuPageViewModel(
            IContainer container,
            INavigationService navigationService,
            IMailboxService mailboxService,
            ICachingService cachingService,
            IToastMessageService toastService,
            IWorkspace workspace,
            IWorkspaceSecurityCenterClient scClient,
            IPageDialogService pageDialogService,
            IQrScanningService qrScanningService,
            IPermissionsService permissionService,
            ICameraService cameraService,
            IThreatLevelService threatLevelService,
            ILogonService logonService,
            IBiometricsService biometricsService,
            IDevicePhotoMediaService devicePhotoMediaService,
            IPersistentSettingsService persistentSettingsService,
            ILoginHistory loginHistory,
            IPictureService pictureService) : base(navigationService)
        {
            _biometricsService = biometricsService;
            _container = container;
            _logonService = logonService;
            _loginHistory = loginHistory;
            _workspaceSecurityCenterClient = scClient;
            _mailboxService = mailboxService;
            _cachingService = cachingService;
            _toastService = toastService;
            _workspace = workspace;
            _pageDialogService = pageDialogService;
            _qrScanningService = qrScanningService;
            _permissionService = permissionService;
            _cameraService = cameraService;
            _threatLevelService = threatLevelService;
            _devicePhotoMediaService = devicePhotoMediaService;
            _persistentSettingsService = persistentSettingsService;
            _pictureService = pictureService;

            // When the workspace loads its modules again, the whole menu is rebuilt from scratch.
            // The handler is removed in Destroy.
            workspace.ModulesLoaded += OnWorkspaceModulesLoaded;
            // The threat-level service may be absent. Without it, IsThreatLevelEnabled stays false
            // and the threat-level command only shows a toast.
            if (_threatLevelService != null)
            {
                _threatLevelService.Refreshed += OnThreatLevelsRefreshed;
            }

            // Placeholder image shown until LoadPictureAsync publishes the real thumbnail, or
            // again if that load fails.
            UserPicture = ResourcesProvider.GetImage("user.png", false);

            SendFeedbackCommand = new ActionCommand(OnSendFeedbackCommandExecute);

            ShowLiveStreamCommand = new ActionCommand(
                OnCommandShowLiveStreamExecute,
                OnCommandShowLiveStreamCanExecute);
            ShowSettingsCommand = new ActionCommand(OnCommandShowSettingsExecute);
            // The command does not await the profile-menu task, so exceptions escaping it are not
            // observed by the caller.
            ShowProfileMenuCommand = new ActionCommand(async () => await OnCommandShowProfileMenuExecute());
            ShowInboxCommand = new ActionCommand(
                OnCommandShowInboxExecute,
                OnCommandShowInboxCanExecute);
            // Re-evaluates CanExecute whenever the envelope count changes, so the inbox button is
            // enabled only while at least one envelope exists.
            ShowInboxCommand.ObservesProperty(() => Mailbox.Envelopes.Count);

            SelectItemOptionCommand = new ActionCommand<SideMenuOption>(
                OnSelectItemOptionCommandExecute);

            // Rejects null parameters, so OnSelectItemFunctionCommandExecute can dereference the
            // item without checking it.
            SelectItemFunctionCommand = new ActionCommand<SideMenuFunction>(
                OnSelectItemFunctionCommandExecute,
                fnc => fnc != null);

            ShowHotActionsCommand = new ActionCommand(ExecuteShowHotActions);
            ShowThreatLevelsCommand = new ActionCommand(ExecuteShowThreatLevels);

            // Initialize is async void, so the constructor returns before the work finishes.
            // Bindings can briefly see an empty menu and default flags.
            Initialize();
        }


        #region Private Methods

        /// <summary>
        /// Runs at construction and again after every module reload. The monitor setup, the feature
        /// flags and the one-time biometrics prompt sit inside the try block. A failure there is
        /// traced, and the four loaders below still start. The loaders run concurrently, each with
        /// its own trace handler, so their completion order is not fixed. InitializeMenu reads the
        /// flags set here.
        /// </summary>
        [SuppressMessage("Usage", "VSTHRD110:Observe result of async calls",
            Justification = "This is an on going task that can update UI at a later time when its data is successfully retrieved")]
        private async void Initialize()
        {
            try
            {
                // The monitor is limited to the user fields that the display name, the federation
                // check and the picture loader need.
                _entityCache = _workspaceSecurityCenterClient.BuildEntityMonitor();
                _entityCache.AddEntityTypeMask("Users",
                    new FieldList("FirstName", "LastName", "IsFederated", "ThumbnailId"));

                SupportsNewWanted =
                    _workspaceSecurityCenterClient.FeatureManager.IsEnabled(KnownFeatures.LicensePlateManagementId) &&
                    _workspaceSecurityCenterClient.IdentityClaims.GrantedPrivileges.Contains(new Guid("{ae37ad50-b1a9-11e2-9e96-0800200c9a66}"));

                // The user is prompted only while it has not happened before and biometrics are
                // not enforced by settings. PromptBiometricUseAsync records that the prompt was
                // shown.
                if (!_persistentSettingsService.PromptedToUseBiometrics && !_persistentSettingsService.UseBiometricsEnforced)
                {
                    await PromptBiometricUseAsync();
                }
                // The monitor and SupportsNewWanted are assigned again after the prompt, and the
                // loaders started below use the values assigned here.
                _entityCache = _workspaceSecurityCenterClient.BuildEntityMonitor();
                _entityCache.AddEntityTypeMask("Users",
                    new FieldList("FirstName", "LastName", "IsFederated", "ThumbnailId"));

                SupportsNewWanted =
                    _workspaceSecurityCenterClient.FeatureManager.IsEnabled(KnownFeatures.LicensePlateManagementId) &&
                    _workspaceSecurityCenterClient.IdentityClaims.GrantedPrivileges.Contains(new Guid("{ae37ad50-b1a9-11e2-9e96-0800200c9a66}"));
                // QR scanning adds an entry to the hot-action sheet. The hide flag only sets
                // IsHotActionsHidden for the view to bind to.
                SupportsQrCode = _workspaceSecurityCenterClient.AdvancedSettings.ContainsKeyWithValue(Constants.SupportsQrCodeKey, true);
                IsHotActionsHidden = _workspaceSecurityCenterClient.AdvancedSettings.ContainsKeyWithValue(Constants.HideHotActionsKey, true);
                // This is only the feature-flag half of visibility. InitializeMenu later hides the
                // button when the identity lacks the threat-level privilege.
                IsThreatLevelVisible =
                    _workspaceSecurityCenterClient.FeatureManager.IsEnabled(KnownFeatures.ThreatLevelId);
            }
            catch (Exception e)
            {
                Application.Current.Trace("An exception occurred while initializing side menu page", e, null, nameof(Initialize));
            }
            // Fills Username and Directory. A failure is traced without touching the rest of the
            // menu.
            InitializeCredentials().OnException(e =>
            {
                Application.Current.Trace("An exception occurred while loading user credentials", e, null, nameof(Initialize));
            }).FireAndForget();

            //This is an ongoing task that can update UI at a later time when its data is successfully retrieved
            InitializeMenu().OnException(e =>
            {
                Application.Current.Trace("An exception occurred while initializing menu", e, null, nameof(Initialize));
            }).FireAndForget();

            // Loads the thumbnail and subscribes to later thumbnail changes of the current user.
            InitializeUserPicture().OnException(e =>
            {
                Application.Current.Trace("An exception occurred while loading user picture", e, null, nameof(Initialize));
            }).FireAndForget();

            // Decides whether the live-stream button is enabled and starts tracking the camera
            // state.
            UpdateEnableStreamingAsync().OnException(e =>
            {
                Application.Current.Trace("An exception occurred while updating video streaming", e, null, nameof(Initialize));
            }).FireAndForget();
        }

        /// <summary>
        /// Rebuilds the menu in passes. Groups are registered first so that pages can find their
        /// parent. Visible pages are then attached, empty groups are pruned, and root entries are
        /// published in priority order. Next it sets the hot-action and threat-level flags, raises
        /// MenuInitialized, and selects either the home page or the previously selected page.
        /// </summary>
        private async Task InitializeMenu()
        {
            // Clearing the lists and both dictionaries lets a rebuild after a module reload start
            // from empty. The profile menu is rebuilt lazily the next time it is opened.
            MenuItemOptions.Clear();
            ProfileMenuItemFunctions.Clear();
            _items.Clear();
            _groups.Clear();

            var groups = _workspace.Pages.OfType<IPageGroup>()
                .Where(pageGroup => pageGroup.Context == PageContexts.MainMenu);

            foreach (var group in groups)
            {
                // Guards against two groups with the same unique id. The first one registered
                // wins.
                if (!_groups.ContainsKey(group.UniqueId))
                {
                    // Called without a parent, so the group becomes a root entry and is also
                    // registered in _items.
                    var groupItem = AddItem(group);
                    _groups.Add(group.UniqueId, groupItem);
                }
            }

            // This second pass covers every main-menu page but skips groups, which are already
            // registered, and pages that the identity claims do not make available.
            foreach (var page in _workspace.Pages.Where(pageGroup => pageGroup.Context == PageContexts.MainMenu))
            {
                if (page is IPageGroup)
                {
                    continue;
                }

                if (!page.VerifyAvailability(_workspaceSecurityCenterClient.IdentityClaims))
                {
                    continue;
                }

                // When Parent matches a registered group, the page becomes one of its
                // sub-sections. Otherwise TryGetValue leaves group null and AddItem makes the page
                // a root entry. For example, a page whose Parent matches no group appears at the
                // top level.
                if (_groups.TryGetValue(page.Parent, out var group))
                {
                    // A group is opened as soon as it receives a visible child.
                    if (group.CanExpand)
                        group.IsExpanded = true;
                }

                AddItem(page, group);
                group = null;
            }

            //Remove Empty Groups
            var emptyGroups = new List<Guid>();
            // A group whose pages were all filtered out has zero sub-sections. It is dropped so
            // that no empty root is shown and SelectItemOption never indexes an empty list.
            foreach (var group in _groups)
            {
                if (group.Value.SubSections.Count == 0)
                    emptyGroups.Add(group.Key);
            }
            if (emptyGroups.Any())
            {
                //Cannot modify the collection while enumerating so needed to create another one
                emptyGroups.ForEach(i =>
                {
                    // The group id is removed from both dictionaries, because AddItem also
                    // registered it in _items.
                    _groups.Remove(i);
                    _items.Remove(i);
                });
            }

            // Pulls item counts from the count providers and forces expandable entries open before
            // they are published.
            UpdateMenuItemsData(expand: true);

            // Only root entries are added to the bound list; children are reached through each
            // root's SubSections. OrderBy is stable, so items with equal priorities keep the order
            // in which the dictionary enumerates them.
            var sorted = _items.Values.OrderBy(x => x.Priority);
            foreach (var item in sorted)
            {
                if (item.IsRoot)
                {
                    MenuItemOptions.Add(item);
                }
            }

            try
            {
                // The button is enabled outright when New Wanted or QR scanning is supported.
                // Otherwise it is enabled only if the logged-on user has at least one hot action.
                IsHotActionEnabled = SupportsNewWanted || SupportsQrCode;
                if (!IsHotActionEnabled)
                {
                    IList<IHotAction> hotActions = null;
                    var currentUser = await _entityCache.GetEntityAsync<IUserEntity>(_workspaceSecurityCenterClient.IdentityClaims.UserId);
                    if (currentUser != null)
                    {
                        if (_workspaceSecurityCenterClient.IsLoggedOn)
                        {
                            hotActions = await currentUser.GetHotActionsAsync();
                        }
                    }

                    // A null list gives a lifted comparison of null > 0, which is false. This
                    // covers a missing user or a client that is not logged on.
                    IsHotActionEnabled = hotActions?.Count > 0;
                }
            }
            catch (Exception e)
            {
                Application.Current.Trace("Error while enabling Hot Action button", e, null, nameof(InitializeMenu));
            }

            try
            {
                if (IsThreatLevelVisible)
                {
                    // Visibility needs both the feature flag set in Initialize and this privilege.
                    // Without the privilege, the button is hidden.
                    if (!_workspaceSecurityCenterClient.IdentityClaims.GrantedPrivileges.Contains(new Guid("{08d9fcba-ecad-4b75-b7e3-9acb8b27ba4b}")))
                    {
                        IsThreatLevelVisible = false;
                    }
                }
            }
            catch (Exception e)
            {
                Application.Current.Trace("Error while enabling Threat level button", e, null, nameof(InitializeMenu));
            }

            MenuInitialized?.Invoke(this, EventArgs.Empty);

            // After an unintended disconnect, the page that was selected before is restored
            // instead of the home page. The home page is selected on the UI thread.
            if (!_logonService.HasDisconnectedUnintentionnaly)
            {
                Device.BeginInvokeOnMainThread(SelectHomePage);
            }
            else if (_items.TryGetValue(SelectedItem.Id, out var previouslySelectedItem))
            {
                // Marks the reselection as internal, so restoring the previous page does not raise
                // SelectionChanged for the view.
                _ignoreNextSelection = true;
                SelectItemOption(previouslySelectedItem);
            }
        }

        /// <summary>
        /// Loads the current user and subscribes to ThumbnailId changes so that every later change
        /// reloads the picture. It then loads the current picture. If the lookup throws or finds no
        /// user, LoadPictureAsync receives null and shows the placeholder.
        /// </summary>
        private async Task InitializeUserPicture()
        {
            IUserEntity currentUser = null;

            try
            {
                currentUser = await _entityCache.GetEntityAsync<IUserEntity>(_workspaceSecurityCenterClient.IdentityClaims.UserId);
                if (currentUser != null)
                {
                    // The change callback receives the changed entity, which is cast back to a
                    // user before its picture is reloaded.
                    await _entityCache.DetectFieldChangeAsync(() => currentUser.ThumbnailId,
                           async (entity, newValue, oldValue) =>
                           {
                               var userEntity = entity as IUserEntity;

                               await LoadPictureAsync(userEntity);
                           });
                }
            }
            catch (Exception ex)
            {
                Application.Current.Trace("Error occured while retrieving user's entity", ex, null, nameof(InitializeUserPicture));
            }

            await LoadPictureAsync(currentUser);
        }

        /// <summary>
        /// Resolves the thumbnail bytes cache-first. It tries the caching service under the
        /// thumbnail id with a jpg key, then the entity's file cache, and stores freshly fetched
        /// bytes back into the caching service. A null user, an empty thumbnail id, a missing
        /// caching service or any exception leaves image null, so the placeholder is shown.
        /// </summary>
        private async Task LoadPictureAsync(IUserEntity userEntity)
        {
            ImageSource image = null;

            if (userEntity != null)
            {
                try
                {
                    var thumbnailId = userEntity.ThumbnailId;

                    // Guid.Empty means the user has no thumbnail, so no lookup is made.
                    if (thumbnailId != Guid.Empty)
                    {
                        var key = new EntityCacheKey(thumbnailId, "jpg");
                        if (_cachingService != null)
                        {
                            var raw = await _cachingService.TryRetrieveAsync(key);
                            if (raw == null)
                            {
                                // Cache miss: the bytes come from the user's file cache, and only
                                // non-null data is written back to the caching service.
                                var fileCache = await userEntity.GetFilesCacheAsync(thumbnailId);
                                raw = fileCache.Data;

                                if (raw != null)
                                {
                                    await _cachingService.InsertAsync(key, raw);
                                }
                            }
                            image = raw.ToImageSource();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Application.Current.Trace("Error occured while retrieving user's picture", ex, null, nameof(LoadPictureAsync));
                }
            }

            // Marshalled to the UI thread because this method also runs from the monitor's change
            // callback.
            Device.BeginInvokeOnMainThread(() =>
            {
                UserPicture = image ?? ResourcesProvider.GetImage("user.png", false);
            });
        }

        /// <summary>
        /// Returns true only when a picture was chosen. The bytes are stored under a fresh id, the
        /// entity is pointed at that id, the server is updated, and the old file is deleted. A null
        /// user or a cancelled pick returns false and changes nothing. The new file exists before
        /// ThumbnailId switches to it, and the old one is removed only after UpdateAsync.
        /// Exceptions propagate to the profile-menu action that called it.
        /// </summary>
        private async Task<bool> ChangePictureAsync(IUserEntity userEntity)
        {
            if (userEntity == null)
            {
                return false;
            }

            var result = false;
            // The CHOICE capture method is passed through to the picture service unchanged. A null
            // result means no picture was chosen.
            var rawPicture = await _pictureService.GetPictureAsync(CaptureMethod.CHOICE);
            if (rawPicture != null)
            {
                var oldThumbnail = userEntity.ThumbnailId;
                var newThumbnail = Guid.NewGuid();
                await userEntity.AddFilesCacheAsync(newThumbnail, new FileCacheItem() { Data = rawPicture, Context = "Thumbnail" });
                userEntity.ThumbnailId = newThumbnail;
                await _workspaceSecurityCenterClient.UpdateAsync(userEntity);

                await userEntity.DeleteFilesCacheAsync(oldThumbnail);

                // Shown straight from the captured bytes, without waiting for the thumbnail-change
                // callback to reload the picture from the cache.
                UserPicture = rawPicture.ToImageSource();

                result = true;
            }
            return result;
        }

        /// <summary>
        /// Reads the five password-rule fields from the system configuration and opens the
        /// change-password page with them. A non-empty result means the password was changed:
        /// NavigatingAway is raised, a toast is shown, and the user is logged off to sign in again.
        /// A null configuration does nothing. Exceptions thrown by the configuration fetch are not
        /// caught here.
        /// </summary>
        private async Task ChangePasswordAsync()
        {
            var systemConfig = await _workspaceSecurityCenterClient.GetEntityAsync<SystemConfigurationEntity>(Guids.SystemConfiguration,
                                            "PasswordMinCharacter",
                                            "PasswordMinUpperCharacter",
                                            "PasswordMinLowerCharacter",
                                            "PasswordMinNumericalCharacter",
                                            "PasswordMinSpecialCharacter");

            if (systemConfig != null)
            {
                var passwordConstraints = new PasswordConstraints(systemConfig.PasswordMinCharacter, systemConfig.PasswordMinUpperCharacter,
                                systemConfig.PasswordMinLowerCharacter, systemConfig.PasswordMinNumericalCharacter,
                                systemConfig.PasswordMinSpecialCharacter);

                var pageParameters = new Pages.ChangePassword.Parameters
                {
                    ManualRequest = true,
                    Username = _workspaceSecurityCenterClient.IdentityClaims.UserName,
                    Directory = Directory,
                    PasswordConstraints = passwordConstraints
                };

                try
                {
                    var result = await NavigationService.NavigateAsyncWithResult<string>(
                        Pages.ChangePassword.Id,
                        pageParameters);

                    // An empty or null result means the page was closed without a change, so the
                    // session continues.
                    if (!string.IsNullOrEmpty(result.Result))
                    {
                        OnNavigatingAway();

                        _toastService.DisplayLongToast(ResourcesProvider.GetString("STR_PASSWORD_CHANGED"));

                        await _logonService.LogoffManuallyAsync();
                    }
                }
                catch (Exception ex)
                {
                    Application.Current.Trace("An error has occurred while trying to change password", ex, this, nameof(ChangePasswordAsync));
                }
            }
        }

        private void OnNavigatingAway()
        {
            NavigatingAway?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Choosing the current item again raises NavigatingAway. An expandable group is opened and
        /// its first child is selected recursively, so a group never becomes SelectedItem. For
        /// example, group G with children [A, B] expands and selects A. Groups are expected to have
        /// at least one child, which the pruning in InitializeMenu ensures. For a leaf, the
        /// previous item's IsSelected is cleared before the new one is marked.
        /// </summary>
        private void SelectItemOption(SideMenuOption item)
        {
            if (item == SelectedItem)
            {
                OnNavigatingAway();
            }

            if (item.CanExpand)
            {
                item.IsExpanded = true;
                SelectItemOption(item.SubSections[0]);
            }
            else
            {
                if (SelectedItem != null)
                    SelectedItem.IsSelected = false;

                SelectedItem = item;

                // Returns early for a null item, so IsSelected is never set on null.
                if (SelectedItem == null) return;

                SelectedItem.IsSelected = true;
            }
        }

        /// <summary>
        /// Looks for the root entry that is the saved home page or contains it as a child. For a
        /// group, it then drills down to that child. If the saved id belongs to a group itself, no
        /// child matches and the first root entry is used instead. This fallback requires
        /// MenuItemOptions to be non-empty. When no home page has been saved yet, the fallback's id
        /// is persisted as the home page.
        /// </summary>
        private void SelectHomePage()
        {
            Guid defaultPageId = _persistentSettingsService.HomePage;
            var itemToSelect = MenuItemOptions.FirstOrDefault(item =>
                                                item.Id == defaultPageId
                                                || item.SubSections.Exists(subItem => subItem.Id == defaultPageId));

            if (itemToSelect != null && itemToSelect.CanExpand)
            {
                itemToSelect = itemToSelect.SubSections.FirstOrDefault(item => item.Id == defaultPageId);
            }

            SideMenuOption option = itemToSelect ?? MenuItemOptions[0];

            if (defaultPageId == Guid.Empty) _persistentSettingsService.HomePage = option.Id;

            SelectItemOption(option);
        }

        /// <summary>
        /// Returns null when the page's id is already registered, leaving the existing entry
        /// untouched. IsRoot is true only when no parent group is given.
        /// </summary>
        private SideMenuOption AddItem(IPage page, SideMenuOption groupItem = null)
        {
            SideMenuOption item = null;

            if (!_items.ContainsKey(page.UniqueId))
            {
                item = new SideMenuOption(page) { IsRoot = groupItem == null };
                groupItem?.AddSubSection(item);
                _items.Add(page.UniqueId, item);
            }

            return item;
        }

        /// <summary>
        /// The display name is "First Last" when both parts are present; otherwise it falls back to
        /// the account name. For example, FirstName "Ana" with an empty LastName yields Name.
        /// Directory is set from the client even when no user is found.
        /// </summary>
        private async Task InitializeCredentials()
        {
            _currentUser = await _entityCache.GetEntityAsync<IUserEntity>(_workspaceSecurityCenterClient.IdentityClaims.UserId);

            if (_currentUser != null)
            {
                if (string.IsNullOrEmpty(_currentUser.FirstName) || string.IsNullOrEmpty(_currentUser.LastName))
                    Username = _currentUser.Name;
                else
                    Username = string.Format("{0} {1}", _currentUser.FirstName, _currentUser.LastName);
            }

            Directory = _workspaceSecurityCenterClient.Directory;
        }

        private void UpdateCameraServicestate()
        {
            // Streaming is shown only when both the recording flag and the camera state agree.
            IsStreaming = _cameraService.IsRecording && _cameraService.State == CameraState.Recording;
        }

        /// <summary>
        /// Enables streaming only when a camera is reported after the media plugin initialises and
        /// the video-streaming feature is enabled. Camera state tracking is wired only in that
        /// case, so IsStreaming otherwise stays false.
        /// </summary>
        private async Task UpdateEnableStreamingAsync()
        {
            // Give a chance to the camera plugin to initialise
            await CrossMedia.Current.Initialize();
            EnableStreaming = CrossMedia.Current.IsCameraAvailable && _workspaceSecurityCenterClient.FeatureManager.IsEnabled(KnownFeatures.MobileVideoStreamingId);
            if (EnableStreaming)
            {
                if (_cameraService != null)
                {
                    _cameraService.StateChanged += OnCameraServiceStateChanged;
                    UpdateCameraServicestate();
                }
            }
        }

        /// <summary>
        /// Updates the UI with some additional data
        /// </summary>
        /// <param name="expand"></param>
        private void UpdateMenuItemsData(bool expand)
        {
            // Each entry that declares a count-provider type has that type resolved from the
            // container. The provider's ItemCount is copied when the resolved service implements
            // IPageCountProvider; other entries are left unchanged. InitializeMenu passes expand
            // as true, while OnAppearing passes false, so counts refresh without reopening groups
            // the user has collapsed.
            foreach (var keyValue in _items)
            {
                var item = keyValue.Value;
                var value = item.ItemCountProviderServiceType;
                if (item.ItemCountProviderServiceType != null)
                {
                    var service = _container.Resolve(value);
                    if (service is IPageCountProvider countProvider)
                    {
                        item.ItemCount = countProvider.ItemCount;
                    }
                }

                if (expand && item.CanExpand)
                {
                    item.IsExpanded = true; //Something wrong with the control - Temp workaround!!
                }
            }
        }

        #endregion Private Methods

        #region Overrides

        /// <inheritdoc />
        protected override void ActivateNavigationService()
        {
        }

        /// <inheritdoc />
        protected override void DeactivateNavigationService()
        {
        }

        #endregion Overrides

        #region Command hadlers/delegates

        /// <summary>
        /// Called from the SelectedItem setter for every assignment, including internal ones.
        /// </summary>
        private void OnSelectedItemChanged()
        {
            if (_ignoreNextSelection)
            {
                // True if this event is triggered internally by the app.
                // See InitializeMenu where the _ignoreNextSelection flag is set.
                _ignoreNextSelection = false;
                return;
            }

            // Raise selection changed handler (usually connected in the view)
            SelectionChanged?.Invoke(this, new SelectedItemChangedEventArgs(SelectedItem));
        }

        /// <summary>
        /// Handler for <see cref="ShowThreatLevelsCommand"/>
        /// </summary>
        private async void ExecuteShowThreatLevels()
        {
            try
            {
                // IsThreatLevelEnabled becomes true only after the service reports at least one
                // level. Until then, the command shows a toast instead of opening the page.
                if (!IsThreatLevelEnabled)
                {
                    _toastService.DisplayShortToast(ResourcesProvider.GetString("STR_MESSAGE_NO_THREAT_SET"));
                    Application.Current.Trace("Information", "Attempted to open threat levels dialog with no threat levels", string.Empty, this, nameof(ExecuteShowThreatLevels));
                    return;
                }

                var pageParameters = new Interfaces.Pages.ThreatLevel.Parameters
                {
                    ShowHeader = true
                };

                await NavigationService.NavigateAsync(
                    Interfaces.Pages.ThreatLevel.Id,
                     pageParameters, true);
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while navigating", e, this, nameof(ExecuteShowThreatLevels));
            }
        }

        /// <summary>
        /// Handler for <see cref="ShowHotActionsCommand"/>
        /// </summary>
        private async void ExecuteShowHotActions()
        {
            // Builds an action sheet from up to three entries: triggering a hot action (when the
            // logged-on user has at least one), New Wanted, and QR scanning. With no entries, it
            // shows a toast and disables the button. The chosen entry is matched back to its
            // action by comparing localized labels. Any exception, including from the user lookup,
            // is traced.
            try
            {
                //First need to verify if there is some hot actions that can be performed
                var actions = new List<string>();
                var triggerHotAction = ResourcesProvider.GetString("STR_TRIGGER_HOTACTION");
                var addNewWanted = ResourcesProvider.GetString("STR_ADD_NEW_WANTED");
                var scanQrCode = ResourcesProvider.GetString("STR_SCAN_QR_CODE");
                // Starts as an empty list so that the description projection below works even when
                // no user was loaded.
                IList<IHotAction> hotActions = new List<IHotAction>();

                var currentUser = await _entityCache.GetEntityAsync<IUserEntity>(_workspaceSecurityCenterClient.IdentityClaims.UserId);

                if (currentUser != null && _workspaceSecurityCenterClient.IsLoggedOn)
                {
                    hotActions = await currentUser.GetHotActionsAsync();

                    if (hotActions.Count > 0)
                    {
                        actions.Add(triggerHotAction);
                    }
                }

                if (SupportsNewWanted)
                {
                    actions.Add(addNewWanted);
                }

                if (SupportsQrCode)
                {
                    actions.Add(scanQrCode);
                }

                if (actions.Count == 0)
                {
                    _toastService.DisplayShortToast(ResourcesProvider.GetString("STR_NO_HOT_ACTIONS"));
                    Application.Current.Trace("Information", "Attempted to open hot actions dialog with no hot actions", string.Empty, this, nameof(ExecuteShowHotActions));
                    IsHotActionEnabled = false;
                    return;
                }

                IsHotActionEnabled = true;
                // A cancelled sheet returns a string that matches none of the labels, so none of
                // the branches below runs.
                var result = await _pageDialogService.DisplayActionSheetAsync(ResourcesProvider.GetString("STR_SELECT_AN_ACTION"),
                                                                                         ResourcesProvider.GetString("STR_CANCEL"),
                                                                                         null, actions.ToArray());
                if (result == triggerHotAction)
                {
                    var hotActionsName = new List<string>(hotActions.Select(hotAction => hotAction.Description));

                    result = await _pageDialogService.DisplayActionSheetAsync(ResourcesProvider.GetString("STR_HOT_ACTIONS"),
                                                                                         ResourcesProvider.GetString("STR_CANCEL"),
                                                                                         null, hotActionsName.ToArray());
                    if (!string.IsNullOrWhiteSpace(result))
                    {
                        // Hot actions are matched by description, so when descriptions repeat, the
                        // first matching action is executed.
                        var selectedAction = hotActions.FirstOrDefault(hotAction => hotAction.Description == result);

                        if (selectedAction != null)
                        {
                            var success = false;
                            var userManager = _workspaceSecurityCenterClient.UserManager;
                            if (userManager != null)
                            {
                                var response = await userManager.ExecuteHotActionAsync(selectedAction.Id);

                                // Only HTTP 200 counts as success. Any other status, or a missing
                                // user manager, shows the failure toast.
                                if (response.StatusCode == HttpStatusCode.OK)
                                {
                                    _toastService.DisplayShortToast(string.Format(ResourcesProvider.GetString("STR_MESSAGE_XEXECUTED"), selectedAction.Description));
                                    Application.Current.Trace("Information", "Hot action " + selectedAction.Description + " executed.", string.Empty, this, nameof(ExecuteShowHotActions));
                                    success = true;
                                }
                            }

                            if (!success)
                            {
                                _toastService.DisplayLongToast(string.Format(ResourcesProvider.GetString("STR_MESSAGE_XFAILEDTOEXECUTE"), selectedAction.Description));
                                Application.Current.Trace("Warning", "Hot action " + selectedAction.Description + " failed to execute.", string.Empty, this, nameof(ExecuteShowHotActions));
                            }
                        }
                    }
                }
                else if (result == addNewWanted)
                {
                    // Async void and not awaited; the method traces its own exceptions.
                    OnCommandNewWantedExecute();
                }
                else if (result == scanQrCode)
                {
                    OnCommandScanQrCodeExecute();
                }
            }
            catch (Exception ex)
            {
                Application.Current.Trace("An error has occurred with side menu actions", ex, this, nameof(ExecuteShowHotActions));
            }
        }

        /// <summary>
        /// IsBusy covers the navigation and is cleared in finally even when opening the page fails.
        /// </summary>
        private async void OnCommandNewWantedExecute()
        {
            try
            {
                IsBusy = true;
                await NavigationService.NavigateAsync(Interfaces.Pages.NewWanted.Id, null!, true);
            }
            catch (Exception ex)
            {
                Application.Current.Trace("An error has occurred while opening new wanted page", ex, this, nameof(OnCommandNewWantedExecute));
                _toastService.DisplayShortToast(ResourcesProvider.GetString("STR_ERROR_OPEN_PAGE"));
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async void OnCommandScanQrCodeExecute()
        {
            try
            {
                // IsBusy stays set for the whole scan, until the scanning service returns or
                // throws.
                IsBusy = true;
                var message = ResourcesProvider.GetString("STR_SCAN_QR_CODE");
                await _qrScanningService.ScanAsync(message);
            }
            catch (Exception ex)
            {
                Application.Current.Trace("An error has occurred while scanning QR code", ex, this, nameof(OnCommandScanQrCodeExecute));
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async void OnSendFeedbackCommandExecute()
        {
            try
            {
                // The route nests the feedback page under the navigation page, and the cancel
                // button lets the user back out.
                await NavigationService.NavigateAsync(
                    Interfaces.Pages.Navigation.Id + '/' + Pages.SendFeedback.Id,
                    new Pages.SendFeedback.Parameters
                    {
                        ShowCancelButton = true
                    });
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while navigating", e, this, nameof(OnSendFeedbackCommandExecute));
            }
        }

        /// <summary>
        /// Tapping a group only toggles its expansion and does not select anything. Tapping a leaf
        /// goes through SelectItemOption.
        /// </summary>
        private void OnSelectItemOptionCommandExecute(SideMenuOption item)
        {
            if (item.CanExpand)
            {
                item.IsExpanded = !item.IsExpanded;
            }
            else
            {
                SelectItemOption(item);
            }
        }

        private void OnSelectItemFunctionCommandExecute(SideMenuFunction item)
        {
            // A function entry without an action is ignored.
            item.Function?.Invoke();
        }

        /// <inheritdoc />
        public override void OnAppearing()
        {
            base.OnAppearing();

            // Refreshes item counts each time the menu appears, without forcing groups open.
            UpdateMenuItemsData(expand: false);
        }

        /// <inheritdoc />
        public override void OnDisappearing()
        {
            base.OnDisappearing();

            // The profile menu is collapsed whenever the page disappears, so it starts closed next
            // time.
            IsProfileMenuVisible = false;
        }

        #endregion Command hadlers/delegates

        #region Implementations
        /// <inheritdoc />
        public override async Task OnNavigatedFrom(NavigationParameters parameters)
        {
            await Task.CompletedTask;
        }

        /// <inheritdoc />
        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await Task.CompletedTask;
        }

        /// <inheritdoc />
        public override async Task InitializeAsync(NavigationParameters parameters)
        {
            await Task.CompletedTask;
        }

        private bool OnCommandShowLiveStreamCanExecute()
        {
            // Mirrors EnableStreaming, which UpdateEnableStreamingAsync sets.
            return EnableStreaming;
        }

        private async void OnCommandShowLiveStreamExecute()
        {
            try
            {
                // Camera permission is requested on every tap. Only Granted navigates to live
                // streaming; any other status shows a toast.
                var hasCameraPermission = await _permissionService.Permission(Permission.Camera).RequestAsync();

                if (hasCameraPermission == PermissionStatus.Granted)
                {
                    OnNavigatingAway();

                    await NavigationService.NavigateAsync(Interfaces.Pages.LiveStreaming.Id, null!, true);
                }
                else
                {
                    _toastService.DisplayLongToast(ResourcesProvider.GetString("STR_ERROR_CAMERAPERMISSIONS"));
                }
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while opening live stream page", e, this, nameof(OnCommandShowLiveStreamExecute));
                _toastService.DisplayShortToast(ResourcesProvider.GetString("STR_ERROR_OPEN_PAGE"));
            }
        }

        private async void OnCommandShowSettingsExecute()
        {
            try
            {
                // NavigatingAway is raised before navigation starts, so listeners react even if
                // the navigation then fails.
                OnNavigatingAway();

                await NavigationService.NavigateAsync(
                    Interfaces.Pages.Navigation.Id + '/' + Pages.GeneralSettings.Id, null!, true);
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while opening settings", e, this, nameof(OnCommandShowSettingsExecute));
                _toastService.DisplayShortToast(ResourcesProvider.GetString("STR_ERROR_OPEN_PAGE"));
            }
        }

        /// <summary>
        /// The profile menu is built once, only while logged on. Switch server and sign out are
        /// always added. Change password is added for a non-federated user with its privilege, and
        /// change picture with a second privilege. The user lookup is capped at two seconds, and a
        /// cancellation lands in the catch block. The finally block still publishes whatever
        /// entries were collected, sorted by priority. The visibility toggle happens only when
        /// entries exist.
        /// </summary>
        private async Task OnCommandShowProfileMenuExecute()
        {
            if (ProfileMenuItemFunctions.Count == 0)
            {
                var menuItems = new List<SideMenuFunction>();
                if (_workspaceSecurityCenterClient.IsLoggedOn)
                {
                    try
                    {
                        // Priorities 1 to 4 fix the display order: switch server, change password,
                        // change picture, sign out.
                        menuItems.Add(new SideMenuFunction(ResourcesProvider.GetString("STE_LABEL_SWITCH_SERVER"), Enums.Icons.Server, 1, async () =>
                        {
                            await SwitchServerAsync();
                            OnNavigatingAway();
                        }));
                        menuItems.Add(new SideMenuFunction(ResourcesProvider.GetString("Str_SignOut"), Enums.Icons.SignOut, 4, async () =>
                        {
                            await _logonService.LogoffManuallyAsync();
                        }, true));

                        var userId = _workspaceSecurityCenterClient.IdentityClaims?.UserId;
                        if (userId.HasValue)
                        {
                            //1- This catch takes place only on slow networks
                            var cancellationToken = new CancellationTokenSource(TimeSpan.FromSeconds(2)).Token;
                            var userEntity = await _entityCache.GetEntityAsync<IUserEntity>(userId.Value).WithCancellation(cancellationToken);

                            if (userEntity != null)
                            {
                                // Federated users are never offered a password change, whatever
                                // privileges they hold.
                                if (!userEntity.IsFederated && _workspaceSecurityCenterClient.IdentityClaims.GrantedPrivileges.Contains(new Guid("{4c1d911f-b123-44fb-8a37-487b8532fc14}")))
                                    menuItems.Add(new SideMenuFunction(ResourcesProvider.GetString("STR_CHANGE_PASSWORD"), Enums.Icons.Edit, 2, async () =>
                                    {
                                        await ChangePasswordAsync();
                                    }));
                                if (_workspaceSecurityCenterClient.IdentityClaims.GrantedPrivileges.Contains(new Guid("3e421c07-625b-4fd8-9fcf-4a40304fbebd")))
                                {
                                    menuItems.Add(new SideMenuFunction(ResourcesProvider.GetString("STR_CHANGE_PICTURE"), Enums.Icons.ChangePicture, 3, async () =>
                                    {
                                        // NavigatingAway is raised only when a new picture was
                                        // actually saved.
                                        if (await ChangePictureAsync(userEntity))
                                            OnNavigatingAway();
                                    }));
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Application.Current.TraceLocal("Unable to get user data", ex, null, nameof(OnCommandShowProfileMenuExecute));
                    }
                    finally
                    {
                        // Runs even after a timeout or an error, so the two entries that were
                        // always added still appear.
                        menuItems.OrderBy(x => x.Priority).ForEach(x => ProfileMenuItemFunctions.Add(x));
                    }
                }
            }
            //2- In case the above has been cancelled due to slow network
            if (ProfileMenuItemFunctions.Count > 0)
                IsProfileMenuVisible = !IsProfileMenuVisible;
        }

        /// <summary>
        /// Opens the server page with the current connection disabled. A returned LoginInfo becomes
        /// the latest history entry, and the user is logged off with auto sign-in so that startup
        /// connects with it. A null result, meaning the page was cancelled, leaves the session as
        /// it is. IsBusy is cleared in finally.
        /// </summary>
        private async Task SwitchServerAsync()
        {
            try
            {
                IsBusy = true;
                var parameter = new Pages.Server.Parameters()
                {
                    EnableCurrentConnection = false
                };

                var result = await NavigationService.NavigateAsyncWithResult<LoginInfo>(
                    Pages.Server.Id,
                    parameter);

                if (result.Result != null)
                {
                    _loginHistory.SetLatest(result.Result);

                    await _logonService.LogoffManuallyAsync(new Interfaces.Pages.Startup.Parameters { AutoSignIn = true, BiometricsEnterPasswordRequested = false, Startup = false });
                }
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while swapping servers", e, this, nameof(SwitchServerAsync));
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async void OnCommandShowInboxExecute()
        {
            try
            {
                OnNavigatingAway();

                await NavigationService.NavigateAsync(
                    Interfaces.Pages.Navigation.Id + '/' + Pages.Inbox.Id, null!, true);
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while opening inbox", e, this, nameof(OnCommandShowInboxExecute));
                _toastService.DisplayShortToast(ResourcesProvider.GetString("STR_ERROR_OPEN_PAGE"));
            }
        }

        private bool OnCommandShowInboxCanExecute()
        {
            // Requires Mailbox and its Envelopes to be non-null, because the count is read
            // directly.
            return Mailbox.Envelopes.Count > 0;
        }

        private void OnCameraServiceStateChanged(object sender, EventArgs e)
        {
            // Recomputes IsStreaming from the camera's recording flag and state on every camera
            // state change.
            UpdateCameraServicestate();
        }

        private void OnThreatLevelsRefreshed(object sender, EventArgs e)
        {
            // True only with at least one level. A null service or a null list gives a lifted null
            // > 0 comparison, which is false.
            IsThreatLevelEnabled = _threatLevelService?.ThreatLevels?.Count > 0;
        }

        private void OnWorkspaceModulesLoaded(object sender, EventArgs eventArgs)
        {
            // The old monitor is disposed before Initialize builds a new one and rebuilds the
            // whole menu.
            _entityCache?.Dispose();
            Initialize();
        }

        /// <summary>
        /// Asks only when biometrics are available. PromptedToUseBiometrics is stored regardless of
        /// the answer, so Initialize never asks again. After a yes, the user must authenticate:
        /// success turns biometrics on, and a failure with an error message shows a toast. A
        /// failure without a message is silent. Exceptions are traced.
        /// </summary>
        private async Task PromptBiometricUseAsync()
        {
            try
            {
                if (await _biometricsService.IsAvailableAsync())
                {
                    var answer = await _pageDialogService.DisplayAlertAsync(ResourcesProvider.GetString("STE_LABEL_BIOMETRICS"), ResourcesProvider.GetString("STE_LABEL_USE_BIOMETRICS_TO_ADD_EXTRA_SECUIRTY_LAYER"), ResourcesProvider.GetString("STR_YES"), ResourcesProvider.GetString("STR_NO"));
                    _persistentSettingsService.PromptedToUseBiometrics = true;

                    if (answer)
                    {
                        var result = await _biometricsService.AuthenticateAsync(ResourcesProvider.GetString("STE_LABEL_AUTHENTICATION"), ResourcesProvider.GetString("STR_LABEL_AUTHENTICATE_TO_ENABLE_BIOMETRICS"));
                        
                        if (result != null && result.Authenticated)
                        {
                            _persistentSettingsService.UseBiometrics = true;
                            _toastService.DisplayLongToast(ResourcesProvider.GetString("STE_LABEL_BIOMETRICS_ACTIVATED"));
                        }
                        else if (!string.IsNullOrWhiteSpace(result?.ErrorMessage))
                        {
                            _toastService.DisplayLongToast(ResourcesProvider.GetString("STE_LABEL_BIOMETRICS_COULD_NOT_BE_ACTIVATED"));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Application.Current.Trace("Error while prompting to enable biometrics", e, this, nameof(PromptBiometricUseAsync));
            }
        }

        #endregion Implementations

        /// <inheritdoc />
        protected override void Destroy(bool destroying)
        {
            // Removes the handlers added in the constructor and in UpdateEnableStreamingAsync,
            // then disposes the current entity monitor.
            base.Destroy(destroying);

            if (_workspace != null)
            {
                _workspace.ModulesLoaded -= OnWorkspaceModulesLoaded;
            }

            if (_cameraService != null)
            {
                _cameraService.StateChanged -= OnCameraServiceStateChanged;
            }
            if (_threatLevelService != null)
            {
                _threatLevelService.Refreshed -= OnThreatLevelsRefreshed;
            }
            _entityCache?.Dispose();
        }

        /// <summary>
        /// Backing field for IsHotActionsHidden, which Initialize sets from the advanced settings.
        /// </summary>
        private bool _isHotActionsHidden;
        #endregion
    }
}
