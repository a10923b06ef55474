// A stand-in for Xamarin.Essentials' Connectivity on this machine: the state comes from the
// machine's network interfaces and is raised again when their addresses change.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
    }

    public enum ConnectionProfile
    {
        Unknown,
        Bluetooth,
        Cellular,
        Ethernet,
        WiFi
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access, IEnumerable<ConnectionProfile> connectionProfiles)
        {
            NetworkAccess = access;
            ConnectionProfiles = connectionProfiles;
        }

        public NetworkAccess NetworkAccess { get; }

        public IEnumerable<ConnectionProfile> ConnectionProfiles { get; }
    }

    public static class Connectivity
    {
        static EventHandler<ConnectivityChangedEventArgs> s_changed;

        public static NetworkAccess NetworkAccess
        {
            get
            {
                var up = UpInterfaces().ToList();
                // Any interface that is up, other than loopback, gives Internet here, with no test
                // that the internet can be reached, so ConstrainedInternet is never returned;
                // Xamarin.Essentials asks the platform whether the link reaches the internet.
                if (up.Any(i => i.NetworkInterfaceType != NetworkInterfaceType.Loopback))
                    return NetworkAccess.Internet;
                return up.Count > 0 ? NetworkAccess.Local : NetworkAccess.None;
            }
        }

        /// <summary>
        /// One profile a kind of link that is up. A wired link counts as Wi-Fi: it is the
        /// unmetered network that a phone has through Wi-Fi.
        /// </summary>
        public static IEnumerable<ConnectionProfile> ConnectionProfiles =>
            UpInterfaces()
                .Where(i => i.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(i => i.NetworkInterfaceType switch
                {
                    NetworkInterfaceType.Ppp or NetworkInterfaceType.Wwanpp or NetworkInterfaceType.Wwanpp2 => ConnectionProfile.Cellular,
                    _ => ConnectionProfile.WiFi
                })
                .Distinct()
                .ToList();

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged
        {
            add
            {
                if (s_changed == null)
                    NetworkChange.NetworkAddressChanged += OnNetworkAddressChanged;
                s_changed += value;
            }
            remove
            {
                s_changed -= value;
                if (s_changed == null)
                    NetworkChange.NetworkAddressChanged -= OnNetworkAddressChanged;
            }
        }

        static void OnNetworkAddressChanged(object sender, EventArgs e) =>
            s_changed?.Invoke(null, new ConnectivityChangedEventArgs(NetworkAccess, ConnectionProfiles));

        static IEnumerable<NetworkInterface> UpInterfaces() =>
            NetworkInterface.GetAllNetworkInterfaces().Where(i => i.OperationalStatus == OperationalStatus.Up
                || (i.OperationalStatus == OperationalStatus.Unknown && i.GetIPProperties().UnicastAddresses.Count > 0));
    }
}
