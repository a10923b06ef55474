/*
 * Runs logon and manual logoff, exposes LogonServiceState with a StateChanged event, and flags
 * inactivity or unintended disconnects. It also checks directory trust for login data and
 * validates a LoginInfo.
 */
using System;
using System.Threading.Tasks;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Sdk.Rest.Client.Client;

namespace Lantedor.Mobile.Interfaces.Services
{
    public interface ILogonService
    {
        bool HasDisconnectedFromInactivity { get; }
        bool HasDisconnectedUnintentionnaly { get; }
        LogonServiceState State { get; }

        event EventHandler<LogonServiceStateChangedEventArgs> StateChanged;
        
        Task LogoffManuallyAsync(Pages.Startup.Parameters navigationParameters = null);
        Task LogonAsync(bool useLastLoadBalancedServer = false);
        /// <summary>
        /// Takes a CancellationTokenSource, whereas
        /// IWorkspaceSecurityCenterClient.IsDirectoryTrusted takes a CancellationToken.
        /// </summary>
        Task<IDirectoryTrustedResult> CheckDirectoryTrustedAsync(ILoginData loginData, System.Threading.CancellationTokenSource cancellationToken);

        bool ValidateLoginInfo(LoginInfo loginInfo);
    }
}
