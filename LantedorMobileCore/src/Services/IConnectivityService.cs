using System;

namespace Lantedor.Mobile.Core.Services
{
    /// <summary>
    /// A service that let's you listen to changes in your network connectivity
    /// </summary>
    public interface IConnectivityService : IDisposable
    {
        /// <summary>
        /// Wi-Fi and cellular are reported separately from IsConnected.
        /// </summary>
        bool IsWifi { get; }

        bool IsCellular { get; }

        bool IsConnected { get; }

        /// <summary>
        /// Occurs when the state connectivity changed event is triggered.
        /// </summary>
        event EventHandler<ConnectivityModifiedEventArgs> ConnectivityModified;
    }
}
