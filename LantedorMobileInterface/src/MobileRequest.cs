using Newtonsoft.Json.Linq;
using System;

namespace Lantedor.Mobile.Interface
{
    /// <summary>
    /// Request send to server
    /// </summary>
    public class MobileRequest
    {
        /// <summary>
        /// Request name
        /// </summary>
        public String Command { get; private set; }

        /// <summary>
        /// Unique id provide by person application for the current device
        /// </summary>
        public Guid AppEntityId { get; private set; }

        /// <summary>
        /// Create a simple request
        /// </summary>
        /// <param name="command">Command name</param>
        /// <param name="appId">Unique device application id</param>
        public MobileRequest(String command, Guid appId)
        {
            // Both values are set only here, because the setters are private and a request cannot
            // be changed after it is built.
            Command = command;
            AppEntityId = appId;
        }

        /// <summary>Convert request to JObject</summary>
        /// <returns>JObject</returns>
        public JObject ToJObject()
        {
            // The wire keys are "Id" and "AppId", not the property names, so the receiving side
            // parses these two keys.
            JObject jObject = new JObject();
            jObject.Add("Id", Command);
            jObject.Add("AppId", AppEntityId);
            return jObject;
        }

        /// <summary>Convert Request to string</summary>
        /// <returns>String</returns>
        public override String ToString()
        {
            // Gives the indented JSON text of ToJObject, so logging a request shows what would be
            // sent.
            return ToJObject().ToString();
        }
    }
}
