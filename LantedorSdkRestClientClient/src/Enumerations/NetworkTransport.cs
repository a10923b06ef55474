/*
 * Holds the network transport names as string constants: None, two unicast variants and Multicast.
 * Values gives all four in declaration order.
 */
using System;
using System.Collections.Generic;


namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    public class NetworkTransport
    {
		public const String None = "None";
		public const String UnicastTcp = "UnicastTcp";
		public const String UnicastUdp = "UnicastUdp";
		public const String Multicast = "Multicast";
		public NetworkTransport() {}

		public static List<String> Values { get; private set; } = new List<String>
		{
			None,
			UnicastTcp,
			UnicastUdp,
			Multicast,
		};

	}
}
