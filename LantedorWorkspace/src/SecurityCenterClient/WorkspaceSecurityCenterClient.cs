using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Mobile.Client;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client;
using Lantedor.Sdk.Rest.Client.Client.Args;
using Lantedor.Sdk.Rest.Client.Client.Enumerations;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Manager;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Standard.Connection;

namespace Lantedor.Workspace.SecurityCenterClient
{
    /// <summary>
    /// The app's client of the server: the mobile client, plus what the workspace needs once the
    /// user is signed on: the user's claims, the system's licence details and the managers.
    /// </summary>
    public class WorkspaceSecurityCenterClient : MobileClient, IWorkspaceSecurityCenterClient
    {
        private LogonInfo _lastLogonInfo;

        public WorkspaceSecurityCenterClient(MobileRegistrationInfo info) : base(info)
        {
        }

        public string Directory => _lastLogonInfo?.Directory;

        /// <summary>
        /// The server the client was sent to by load balancing, or the one asked for.
        /// </summary>
        public string RedirectedServer => LastLoadBalancedServerUsed ?? Directory;

        public bool LastLogoffHasBeenRequested { get; private set; }

        public AlarmManager AlarmManager { get; private set; }

        public UserManager UserManager { get; private set; }

        public IRoleManager RoleManager { get; private set; }

        public bool DebugEnabled { get; set; }

        /// <summary>
        /// The licence of the signed-on system; null until the user is signed on.
        /// </summary>
        public LicenseDetails LicenseDetails { get; private set; }

        public TokenIdentityClaims IdentityClaims { get; private set; }

        public string CurrentToken { get; private set; }

        public event EventHandler<ConnectedEventArgs> Connected;

        public event EventHandler<DisconnectedEventArgs> Disconnected;

        public event EventHandler ClearTokenRequested;

        public event EventHandler LicenseModified;

        public override Task<IRestResponse> LogonAsync(LogonInfo logonInfo, CancellationToken cancelToken)
        {
            _lastLogonInfo = logonInfo;
            LastLogoffHasBeenRequested = false;
            return base.LogonAsync(logonInfo, cancelToken);
        }

        /// <summary>
        /// Logs off at the user's request; the stored token is to be forgotten.
        /// </summary>
        public async Task ManualLogoffAsync()
        {
            LastLogoffHasBeenRequested = true;
            await LogoffAsync().ConfigureAwait(false);
            ClearTokenRequested?.Invoke(this, EventArgs.Empty);
        }

        public Task<Guid> AddFilter(EventFilter filter) => AddToSignalRFilterAsync(filter);

        public Task RemoveFilter(Guid filterId) => RemoveFromSignalRFilterAsync(filterId);

        public Task RemoveFilters(IEnumerable<Guid> filterIds) => RemoveFromSignalRFilterAsync(filterIds);

        /// <summary>
        /// The URL of a service of the server, e.g. ("server:4590", "Mobile") gives
        /// https://server:4590/Mobile.
        /// </summary>
        public string ExtractUrlFromDirectory(string directory, string path)
        {
            var url = ValidateUrl(directory);
            return string.IsNullOrEmpty(path) || url.EndsWith("/" + path, StringComparison.OrdinalIgnoreCase) ? url : url + "/" + path;
        }

        /// <summary>
        /// Once signed on: reads the user's claims, the licence details and the managers, then
        /// raises <see cref="Connected"/>.
        /// </summary>
        public override async Task AfterLogonOperationAsync(LogonState logonState, CancellationToken? token)
        {
            await base.AfterLogonOperationAsync(logonState, token).ConfigureAwait(false);

            CurrentToken = Rest?.AuthorizationHeader;
            AlarmManager = await GetAsync<AlarmManager>().ConfigureAwait(false);
            UserManager = await GetAsync<UserManager>().ConfigureAwait(false);
            RoleManager = await GetAsync<RoleManager>().ConfigureAwait(false);

            try
            {
                IdentityClaims = await GetTokenIdentityClaimsAsync().ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // Without claims the user is taken to hold no privilege.
                DiagnosticManager.TraceLocal("Error", DebugAppName, "The identity claims could not be read", e);
                IdentityClaims = new TokenIdentityClaims();
            }

            // Licence details that cannot be read hold no flag, so no licensed module loads.
            IFieldObject licenseFields = null;
            try
            {
                licenseFields = await CreateLocalEntity<SystemConfigurationEntity>(Guids.SystemConfiguration).GetLicenseDetailsAsync().ConfigureAwait(false);
            }
            catch (Exception e)
            {
                DiagnosticManager.TraceLocal("Error", DebugAppName, "The licence details could not be read", e);
            }

            var licenseDetails = new LicenseDetails(licenseFields);
            var licenseChanged = LicenseDetails != null && LicenseDetails.Version != licenseDetails.Version;
            LicenseDetails = licenseDetails;
            if (licenseChanged)
                LicenseModified?.Invoke(this, EventArgs.Empty);

            Connected?.Invoke(this, new ConnectedEventArgs(0));
        }

        protected override async Task FireLogonStateChangedAsync(LogonStateChangedArgs args)
        {
            await base.FireLogonStateChangedAsync(args).ConfigureAwait(false);
            if (args.State == LogonState.LoggedOff)
                Disconnected?.Invoke(this, new DisconnectedEventArgs());
        }
    }
}
