using System;
using System.Linq;
using Xamarin.Essentials;

namespace Lantedor.Mobile.Core.Services
{
    /// <summary>
    /// Implementation of the connectivity service
    /// </summary>
    class ConnectivityService : IConnectivityService
    {
        /// <summary>
        /// Connectivity status changes event
        /// </summary>
        public event EventHandler<ConnectivityModifiedEventArgs> ConnectivityModified;

        /// <summary>
        /// Create a new connectivity service. Should never be used directly. Use dependency injection.
        /// </summary>
        public ConnectivityService()
        {
            // The static event keeps this instance alive until Dispose unsubscribes.
            Connectivity.ConnectivityChanged += OnConnectivityChanged;
        }

        /// <summary>
        /// Perform dispose
        /// </summary>
        public void Dispose()
        {
            Connectivity.ConnectivityChanged -= OnConnectivityChanged;
        }

        /// <summary>
        /// Connectivity status change event.
        /// Propagate event to platform agnostic parts of the application
        /// </summary>
        private void OnConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // The sender is null, so handlers cannot tell which service raised the event.
            ConnectivityModified?.Invoke(null, new ConnectivityModifiedEventArgs(e));
        }

        /// <summary>
        /// True if the device is connected with either wifi or cellular.
        /// </summary>
        public bool  IsConnected => this.IsCellular || this.IsWifi;
        /// <summary>
        /// True if the device is connected using cellular.
        /// </summary>
        public bool  IsCellular => Xamarin.Essentials.Connectivity.ConnectionProfiles.Contains(ConnectionProfile.Cellular) &&
            !Xamarin.Essentials.Connectivity.ConnectionProfiles.Contains(ConnectionProfile.WiFi);
        /// <summary>
        /// True if the device is connected using wifi.
        /// </summary>
        public bool IsWifi => Xamarin.Essentials.Connectivity.ConnectionProfiles.Contains(ConnectionProfile.WiFi);
    }
}
