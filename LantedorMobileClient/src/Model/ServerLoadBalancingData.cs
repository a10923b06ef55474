using System.Collections.Generic;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;

namespace Lantedor.Mobile.Client.Model
{
    /// <summary>
    /// One server of the list a server answers on /serverInfo/addresses, with the addresses it can
    /// be reached at.
    /// </summary>
    public class ServerLoadBalancingData
    {
        public List<string> Addresses { get; } = new List<string>();

        /// <summary>
        /// False for the main server, which the client learns from the order of the list.
        /// </summary>
        public bool IsLoadBalancedServer { get; set; }

        public static ServerLoadBalancingData FromJToken(JToken json)
        {
            var data = new ServerLoadBalancingData();
            var addresses = json.SelectJArrayToken(nameof(Addresses));
            if (addresses != null)
            {
                foreach (var address in addresses)
                {
                    data.Addresses.Add(address.ToString());
                }
            }
            return data;
        }
    }
}
