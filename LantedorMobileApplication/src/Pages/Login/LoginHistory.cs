/*
 * Keeps a newest-first list of at most five LoginInfo entries (directory, servers, user name,
 * token with its expiry, alias) and stores it as XML in secure storage under one fixed key. The
 * constructor subscribes to the security center client's TokenApplied and ClearTokenRequested
 * events and to UserLoggedOffEvent, then starts loading without awaiting it; IsLoaded and Loaded
 * report when the list is ready. An applied token becomes a SetLatest call built from the client's
 * directory and LastLoginUserName, followed by a delayed password-expiry check that may show a
 * toast. Logging off or a clear-token request wipes the token of that same entry. Each change
 * writes the whole list back with a save that is not awaited.
 */
namespace Lantedor.Mobile.Application.Pages.Login
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Lantedor.Mobile.Client;
    using Lantedor.Mobile.Core;
    using Lantedor.Mobile.Core.Events;
    using Lantedor.Mobile.Core.Services;
    using Lantedor.Mobile.Interfaces.Services;
    using Lantedor.Mobile.Windows.Controls.Helpers;
    using Lantedor.Sdk.Rest.Client.Client;
    using Lantedor.Sdk.Rest.Client.Client.Interfaces;
    using Lantedor.Sdk.Rest.Client.Client.Model;
    using Lantedor.Sdk.Rest.Client.Helpers;
    using Lantedor.Workspace.Services;
    using Plugin.SecureStorage;

    using Xamarin.Forms;

    /// <summary>
    /// Keeps track of the directory history.
    /// </summary>
    internal sealed class LoginHistory : ILoginHistory
    {
        /// <summary>
        /// Secure storage key under which the serialized list is read and written; changing it
        /// leaves any previously saved history unreachable.
        /// </summary>
        private const string LoginHistorySecureKey = "{D37598F4-41D8-4AAC-B0B0-66135BB6546D}";
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        private readonly IToastMessageService _toastService;
        private readonly IEventAggregator _eventAggregator;
        private readonly UserLoggedOffEvent _userLoggedOffEvent;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoginHistory" /> class.
        /// </summary>
        /// <param name="scClient">Workspace security center client.</param>
        /// <param name="toastService">Toast message service instance.</param>
        /// <param name="eventAggregator">event aggregator service instance.</param>
        public LoginHistory(IWorkspaceSecurityCenterClient scClient, IToastMessageService toastService, IEventAggregator eventAggregator)
        {
            _workspaceSecurityCenterClient = scClient;
            _toastService = toastService;
            _eventAggregator = eventAggregator;
            // From here on, each token the client applies is recorded through SetLatest, and each
            // clear-token request drops the stored token of the current entry.
            _workspaceSecurityCenterClient.TokenApplied += OnWorkspaceSecurityCenterClientTokenApplied;
            _workspaceSecurityCenterClient.ClearTokenRequested += OnWorkspaceSecurityCenterClientClearTokenRequested;
            _userLoggedOffEvent = _eventAggregator.GetEvent<UserLoggedOffEvent>();
            _userLoggedOffEvent.Subscribe(OnUserLoggedOffEvent);
            // Loading is not awaited, so just after construction Items can still be the empty
            // initial list; callers can check IsLoaded or wait for Loaded. When stored data
            // deserializes, Items is replaced by the loaded list, which discards entries added
            // before the load finished.
            LoadAsync().FireAndForget();
        }

        /// <summary>
        /// Gets a value indicating whether this instance is loaded.
        /// </summary>
        public bool IsLoaded { get; private set; }

        /// <summary>
        /// Gets the items.
        /// </summary>
        public List<LoginInfo> Items { get; private set; } = new List<LoginInfo>();

        /// <summary>
        /// Gets or sets the last login user name.
        /// </summary>
        public string LastLoginUserName { get; set; }

        /// <inheritdoc/>
        public int Count => Items.Count;

        /// <inheritdoc/>
        public LoginInfo Latest => Items.Count > 0 ? Items[0] : null;

        /// <inheritdoc/>
        public event EventHandler<LoginInfo> LatestUpdated;

        /// <inheritdoc/>
        public event EventHandler Loaded;

        /// <inheritdoc/>
        public void Clear()
        {
            // Empties the list in memory, then overwrites the stored copy with the serialized
            // empty list.
            Items.Clear();
            SaveAsync().FireAndForget();
        }

        /// <inheritdoc/>
        public LoginInfo Find(string directory, string username)
        {
            // Matching ignores case for both directory and user name. With a directory and a
            // non-null user name, both must match; with a directory and a null user name, the
            // first entry for that directory wins whatever its user. A null or empty directory
            // returns null. Since the list is newest first, the first hit is the latest login:
            // with [("Dir1","bob"), ("dir1","alice")], Find("DIR1", null) returns bob's entry.
            if (!string.IsNullOrEmpty(directory) && username != null)
            {
                directory = directory.ToLowerInvariant();
                username = username.ToLowerInvariant();
                foreach (LoginInfo item in Items)
                {
                    // Entries without a directory or user name can't satisfy a full lookup and are
                    // skipped.
                    if (string.IsNullOrEmpty(item.Directory) || item.Username == null)
                    {
                        continue;
                    }

                    if (item.Directory.ToLowerInvariant().Equals(directory) && item.Username.ToLowerInvariant().Equals(username))
                    {
                        return item;
                    }
                }
            }
            else if (!string.IsNullOrEmpty(directory))
            {
                directory = directory.ToLowerInvariant();

                foreach (LoginInfo item in Items)
                {
                    if (item.Directory.ToLowerInvariant().Equals(directory))
                    {
                        return item;
                    }
                }
            }

            return null;
        }

        /// <inheritdoc/>
        public void SetAlias(LoginInfo loginInfo, string alias)
        {
            if (loginInfo != null)
            {
                // An alias equal to the directory (case-sensitive comparison) is stored as null,
                // so only aliases that differ from the directory are kept.
                if (string.Compare(alias, loginInfo.Directory) == 0)
                {
                    alias = null;
                }

                loginInfo.Alias = alias;
                SaveAsync().FireAndForget();
            }
            else
            {
                // A null entry is reported to the caller as an exception and nothing is saved.
                throw new ApplicationException("Error occured while trying to rename directory " + loginInfo?.Directory + " in login history to " + alias);
            }
        }

        /// <inheritdoc/>
        public void Remove(LoginInfo loginInfo)
        {
            try
            {
                // Only a successful removal from the list triggers a save.
                if (loginInfo != null && Items != null && Items.Remove(loginInfo))
                {
                    SaveAsync().FireAndForget();
                }
                else
                {
                    throw new ApplicationException("Error occured while trying to remove directory from login history: " + loginInfo?.Directory);
                }
            }
            catch (Exception e)
            {
                // A null argument or an entry that isn't in the list is traced here and not passed
                // on, so callers of Remove see no exception.
                Application.Current.Trace(e.Message, e, methodName: nameof(Remove));
            }
        }

        /// <inheritdoc/>
        public void SetLatest(LoginInfo loginInfo)
        {
            // Entries without a directory are ignored: not stored, no LatestUpdated event, no
            // save.
            if (string.IsNullOrEmpty(loginInfo.Directory))
            {
                return;
            }

            // An existing entry for the same directory and user is replaced, not duplicated; with
            // a null Username, Find matches any user in that directory.
            LoginInfo existing = Find(loginInfo.Directory, loginInfo.Username);

            if (existing != null)
            {
                if (loginInfo.Token == null)
                {
                    // If we set the latest login without any token, like in the AppLinkIn, we
                    // retain the existing token from the history.
                    loginInfo.Token = existing.Token;
                    loginInfo.TokenValidUntil = existing.TokenValidUntil;
                }

                // The alias is always taken from the replaced entry, overwriting any alias set on
                // the incoming object.
                loginInfo.Alias = existing.Alias;
                Items.Remove(existing);
            }

            // Index 0 is what Latest returns.
            Items.Insert(0, loginInfo);

            // Example: with five entries and a login to a new directory, the list grows to six and
            // the sixth, oldest entry is dropped.
            if (Items.Count > 5)
            {
                Items.RemoveRange(5, Items.Count - 5);
            }

            // LatestUpdated fires before the save starts, on the thread that called SetLatest.
            LatestUpdated?.Invoke(this, loginInfo);

            SaveAsync().FireAndForget();
        }

        /// <inheritdoc/>
        public void ClearToken(string directory, string username)
        {
            // Clearing sets a null token and a DateTime.MinValue expiry, the same values the token
            // handler records when no token data arrives; the save runs even when no entry
            // matched.
            LoginInfo loginInfo = Find(directory, username);

            if (loginInfo != null)
            {
                loginInfo.Token = null;
                loginInfo.TokenValidUntil = DateTime.MinValue;
            }

            SaveAsync().FireAndForget();
        }

        private async Task LoadAsync()
        {
            try
            {
                // A missing key gives null and leaves an empty list; data that fails to
                // deserialize is traced and also leaves the list empty.
                string retrievedData = CrossSecureStorage.Current.GetValue(LoginHistorySecureKey);

                if (retrievedData != null)
                {
                    List<LoginInfo> deserializedList = await SerializeHelper.XmlDeserializeFromStringAsync<List<LoginInfo>>(retrievedData);

                    // A null deserialization result keeps the current Items unchanged.
                    if (deserializedList != null)
                    {
                        Items = deserializedList;
                    }
                }
                else
                {
                    Items.Clear();
                }
            }
            catch (Exception e)
            {
                Application.Current.Trace("Warning", "Unable to load login history", e, methodName: nameof(LoadAsync));

                Items.Clear();
            }

            // Reached on success, on a missing key and after a caught failure alike, so anyone
            // waiting for Loaded is notified in each case.
            IsLoaded = true;
            Loaded?.Invoke(this, EventArgs.Empty);
        }

        private async Task SaveAsync()
        {
            try
            {
                // The whole list is serialized on each save; failures, including a false return
                // from SetValue, are only traced, so memory and storage can differ afterwards.
                string data = await SerializeHelper.XmlSerializeToStringAsync(Items);
                if (data != null)
                {
                    bool saved = CrossSecureStorage.Current.SetValue(LoginHistorySecureKey, data);
                    if (!saved)
                    {
                        Application.Current.Trace("Warning", "Unable to save login history", string.Empty, methodName: nameof(SaveAsync));
                    }
                }
            }
            catch (Exception e)
            {
                Application.Current.Trace("Warning", "Unable to save login history", e, methodName: nameof(SaveAsync));
            }
        }

        private void DisplayExpiration(UserEntity userEntity)
        {
            // Expiry is PasswordLastModified plus PasswordExpiration days, measured against
            // UtcNow. Example: changed 28 days ago with a 30-day expiry leaves about 2.0 days;
            // with a notification period of 7 the toast shows "2" and the days text. With 0.4 days
            // left it switches to hours (9), and below one hour to minutes.
            DateTime expirationDate = userEntity.PasswordLastModified + TimeSpan.FromDays(userEntity.PasswordExpiration);
            var timeBeforeExpiration = expirationDate - DateTime.UtcNow;
            double daysBeforeExpiration = timeBeforeExpiration.TotalDays;
            if (daysBeforeExpiration <= _workspaceSecurityCenterClient.PasswordExpiryNotificationPeriod)
            {
                string expireMessage = Math.Floor(daysBeforeExpiration) + " " + Resources.ResourcesProvider.GetString("STR_DAYS");

                if (daysBeforeExpiration < 1)
                {
                    expireMessage = Math.Floor(timeBeforeExpiration.TotalHours) + " " + Resources.ResourcesProvider.GetString("STR_HOURS");
                    if (timeBeforeExpiration.TotalHours < 1)
                    {
                        expireMessage = Math.Floor(timeBeforeExpiration.TotalMinutes) + " " + Resources.ResourcesProvider.GetString("STR_MINUTES");
                    }
                }

                _toastService.DisplayLongToast(Resources.ResourcesProvider.GetString("STR_PASSWORD_WILL_EXPIRE_IN") + " " + expireMessage);
            }
        }

        private void OnWorkspaceSecurityCenterClientTokenApplied(object sender, SecurityCenterClient.UserTokenData userTokenData)
        {
            // Missing token data is recorded as a null token with MinValue expiry; because
            // SetLatest keeps an existing token when the new one is null, the previous token for
            // that directory and user survives.
            DateTime tokenExpirationDate = userTokenData?.ValidUntil ?? DateTime.MinValue;

            // The user name is LastLoginUserName as it stands when the event fires, so it has to
            // be set before the token is applied for the entry to be keyed to the right user.
            SetLatest(new LoginInfo(
                _workspaceSecurityCenterClient.Directory,
                _workspaceSecurityCenterClient.LoadBalancedServers,
                LastLoginUserName,
                userTokenData?.Token,
                tokenExpirationDate));

            // Check password expiration date.
            Guid? userId = _workspaceSecurityCenterClient?.IdentityClaims?.UserId;

            // The expiry check is posted to the main thread and waits five seconds first; it then
            // runs only if the client is still logged on and asks the server for just the two
            // password fields. A PasswordExpiration of zero or less shows no toast.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Task.Delay(5000);

                try
                {
                    if (userId.HasValue && _workspaceSecurityCenterClient.IsLoggedOn)
                    {
                        UserEntity userEntity = await _workspaceSecurityCenterClient.GetEntityAsync<UserEntity>(userId.Value, "PasswordExpiration", "PasswordLastModified");
                        if (userEntity != null && userEntity.PasswordExpiration > 0)
                        {
                            DisplayExpiration(userEntity);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures are only traced; the login has already been recorded by SetLatest
                    // above.
                    Application.Current.Trace("Warning", "Unable to check password expiry data", ex.Message, methodName: nameof(OnWorkspaceSecurityCenterClientTokenApplied));
                }
            });
        }

        /// <summary>
        /// Clears the token of the entry for the client's current directory and LastLoginUserName;
        /// the entry itself stays in the list.
        /// </summary>
        private void OnWorkspaceSecurityCenterClientClearTokenRequested(object sender, EventArgs e)
        {
            ClearToken(_workspaceSecurityCenterClient.Directory, LastLoginUserName);
        }

        /// <summary>
        /// Log-off takes the same path as a clear-token request from the client.
        /// </summary>
        private void OnUserLoggedOffEvent()
        {
            ClearToken(_workspaceSecurityCenterClient.Directory, LastLoginUserName);
        }
    }
}
