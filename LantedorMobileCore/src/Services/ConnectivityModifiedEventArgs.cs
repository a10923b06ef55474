using System;
using System.Linq;
using Xamarin.Essentials;
 
namespace Lantedor.Mobile.Core.Services
{
    /// <summary>
    /// Unlike the service, IsCellular here is true even when Wi-Fi is also up.
    /// </summary>
    public class ConnectivityModifiedEventArgs
    {
        /// <summary>
        /// True if currectly connected with either Wifi or cellular
        /// </summary>
        public bool IsConnected { get; }
        /// <summary>
        /// True if currectly connected with cellular connection
        /// </summary>
        public bool IsCellular { get; }
        /// <summary>
        /// True if currectly connected with wifi connection
        /// </summary>
        public bool IsWifi { get; }

        public ConnectivityModifiedEventArgs(ConnectivityChangedEventArgs args)
        {
            IsCellular = args.ConnectionProfiles.Contains(ConnectionProfile.Cellular);
            IsWifi = args.ConnectionProfiles.Contains(ConnectionProfile.WiFi);
            // True when any Wi-Fi or cellular profile is present; Ethernet and other profiles
            // count as disconnected.
            IsConnected = IsCellular || IsWifi;
        }
    }
}
