/*
 * Adds a list of known load-balanced servers to the basic (user name and password) and token logon
 * infos. Extension methods read that list, or rebuild a logon info pointed at another server while
 * keeping its credentials and list.
 */
using System.Collections.Generic;
using Lantedor.Sdk.Rest.Client.Standard.Connection;

namespace Lantedor.Mobile.Client
{
    public class MobileBasicLogonInfo : BasicLogonInfo
    {
        /// <summary>
        /// Defaults to an empty list, so for this type it is never null. A list passed to the
        /// constructor is copied, so later changes to the caller's list do not show here.
        /// </summary>
        public IReadOnlyList<string> KnownLoadBalancedServers
        {
            get;
        } = new List<string>();

        public MobileBasicLogonInfo(string directory, string username, string password, IReadOnlyList<string> loadBalancedServers = null) : base(directory, username, password)
        {
            if (loadBalancedServers != null)
            {
                KnownLoadBalancedServers = new List<string>(loadBalancedServers);
            }
        }
    }

    public class MobileTokenLogonInfo : TokenLogonInfo
    {
        /// <summary>
        /// There is no initializer, so this stays null when the constructor gets no list.
        /// </summary>
        public IReadOnlyList<string> KnownLoadBalancedServers
        {
            get;
        }
        
        public MobileTokenLogonInfo(string directory, string token, IReadOnlyList<string> loadBalancedServers = null) : base(directory, token)
        {
            if (loadBalancedServers != null)
            {
                KnownLoadBalancedServers = new List<string>(loadBalancedServers);
            }
        }
    }

    public static class Extensions
    {
        /// <summary>
        /// Returns a fresh copy on each call. Callers may change the result freely and never get
        /// null: when the info is neither mobile type, or has no list, they get an empty list.
        /// </summary>
        public static IReadOnlyList<string> GetKnownLoadBalancedServers(this LogonInfo logonInfo)
        {
            if (logonInfo is MobileBasicLogonInfo mobileBasicLogonInfo)
            {
                if (mobileBasicLogonInfo.KnownLoadBalancedServers != null)
                {
                    return new List<string>(mobileBasicLogonInfo.KnownLoadBalancedServers);
                }
            }
            if (logonInfo is MobileTokenLogonInfo mobileTokenLogonInfo)
            {
                if (mobileTokenLogonInfo.KnownLoadBalancedServers != null)
                {
                    return new List<string>(mobileTokenLogonInfo.KnownLoadBalancedServers);
                }
            }
            return new List<string>();
        }

        /// <summary>
        /// The new server becomes the first constructor argument, the directory. The credentials or
        /// token and the server list carry over unchanged. Any other LogonInfo, including null,
        /// fails both type tests and reaches the ArgumentException.
        /// </summary>
        public static LogonInfo AdjustServer(this LogonInfo logonInfo, string server)
        {
            if (logonInfo is MobileBasicLogonInfo mobileBasicLogonInfo)
            {
                return new MobileBasicLogonInfo(server, mobileBasicLogonInfo.Username, mobileBasicLogonInfo.Password, mobileBasicLogonInfo.KnownLoadBalancedServers);
            }
            if (logonInfo is MobileTokenLogonInfo mobileTokenLogonInfo)
            {
                return new MobileTokenLogonInfo(server, mobileTokenLogonInfo.Token, mobileTokenLogonInfo.KnownLoadBalancedServers);
            }
            throw new System.ArgumentException("LogonInfo should be of type MobileBasicLogonInfo or MobileTokenLogonInfo");
        }
    }
}
