using Newtonsoft.Json;
using System.Collections.Generic;

namespace Lantedor.Mobile.Interface
{
    /// <summary>
    /// Status of a Mobile role
    /// </summary>
    public class MobileRoleStatus
    {
        /// <summary>Deserialize MobileRoleStatus from a json string</summary>
        /// <returns>MobileRoleStatus</returns>
        public static MobileRoleStatus FromJson(string json)
        {
            // Returns null for a null or empty JSON string and throws on malformed JSON; the list
            // properties keep their empty defaults when the JSON omits them.
            return JsonConvert.DeserializeObject<MobileRoleStatus>(json);
        }

        /// <summary>
        /// List of Mobile video status 
        /// </summary>
        public List<MobileRoleVideoStatus> Video { get; set; } = new List<MobileRoleVideoStatus>();

        /// <summary>
        /// List of Mobile client status 
        /// </summary>
        public List<MobileRoleClientStatus> Client { get; set; } = new List<MobileRoleClientStatus>();
    }
}
