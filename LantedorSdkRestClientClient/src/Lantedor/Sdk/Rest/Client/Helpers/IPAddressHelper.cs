using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace Lantedor.Sdk.Rest.Client.Helpers
{
    /// <summary>
    /// Helper for dealing with the ip addresses.
    /// </summary>
    public class IPAddressHelper
    {
        /// <summary>
        /// Gets a formatted address (checking that ipv6 is escaped with []) and optionally add port.
        /// </summary>
        public static String GetFormattedAddress(string address, int port /* -1 for not usable */)
        {
            // Example: "fe80::1" with port 443 becomes "[fe80::1]:443"; "host:80" with port -1
            // becomes "host".
            string formattedAddress = address;

            // check for raw ipv6 address and if not then escape it
            IPAddress ipAdd;
            // Only a bare address that parses is bracketed; host names and already-bracketed text
            // pass unchanged.
            if (IPAddress.TryParse(formattedAddress, out ipAdd))
            {
                if (ipAdd.AddressFamily == AddressFamily.InterNetworkV6)
                {
                    if (!formattedAddress.StartsWith("["))
                    {
                        // raw IPv6 so add brackets
                        formattedAddress = "[" + formattedAddress + "]";
                    }
                }
            }

            // remove existing port
            formattedAddress = RemovePort(formattedAddress);

            // add back port
            if (port != -1)
            {
                // Any port in the input has been stripped above, so the given port replaces it.
                formattedAddress = $"{formattedAddress}:{port}";
            }

            return formattedAddress;
        }

        /// <summary>
        /// Removes port from the given end point.
        /// </summary>
        /// <param name="address"></param>
        public static string RemovePort(string address)
        {
            // Removes a trailing ":digits"; an address that still ends in a numeric group after
            // its last colon also loses that group.
            Regex r = new Regex(@"((?::))(?:[0-9]+)$");
            var m = r.Match(address);
            if (m.Success)
                address = address.Substring(0, m.Index);
            return address;
        }
    }
}
