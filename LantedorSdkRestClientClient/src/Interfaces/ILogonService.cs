using System;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Client.Args;
using Lantedor.Sdk.Rest.Client.Standard.Connection;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// Logon service; it raises events for state changes, logoff requests and failed token renewal.
    /// </summary>
    public interface ILogonService : ISecurityCenterService
    {
        #region Events 
        /// <summary>
        /// Raised when a logoff is requested; the arguments carry no extra data.
        /// </summary>
        event EventHandler<EventArgs> LoggedOffRequest;

        event EventHandler<LogonStateChangedArgs> LogonStateChanged;

        /// <summary>
        /// Fires when the renewal of a token has failed.
        /// Exception object is send as an argument.
        /// </summary>
        event EventHandler<Exception> TokenRenewFailed;
        #endregion
        #region Properties 
        /// <summary>
        /// This setter is public on the interface, so callers can change the state outside the
        /// logon flow.
        /// </summary>
        LogonState CurrentLogonState { get; set; }
        #endregion
        #region Methods 
        /// <summary>
        /// Overload without a cancellation token.
        /// </summary>
        Task<IRestResponse> LogonAsync(LogonInfo logonInfo);

        /// <summary>
        /// Sends a logon request using the provided logon information.
        /// </summary>
        ///
        /// <param name="logonInfo"> The logon information. </param>
        /// <param name="cancelToken"> A token that can cancel the logon. </param>
        ///
        /// <returns>
        /// Returns an IRestResponse containing the response from the logon request or NULL
        ///  if an error occurred.
        /// </returns>
        Task<IRestResponse> LogonAsync(LogonInfo logonInfo, System.Threading.CancellationToken cancelToken);

        /// <summary>
        /// Sends a logoff request.
        /// </summary>
        ///
        /// <exception cref="RestException">
        /// Occurring when the logoff operation can not be performed.
        /// </exception>
        Task LogoffAsync();
        #endregion
    }
}
