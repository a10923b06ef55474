/*
 * Reads a registration id and a push handle from a JSON object by their property names. The
 * setters are private, so outside code fills them only through FromJObject.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;

namespace Lantedor.Mobile.Client.Model.Notifications
{
    /// <summary>
    /// A push registration the server holds for a tag.
    /// </summary>
    public class PushNotificationActiveRegistration
    {
        public string RegistrationId { get; private set; }

        public string PushHandle { get; private set; }

        public static PushNotificationActiveRegistration FromJObject(JObject json)
        {
            return new PushNotificationActiveRegistration
            {
                RegistrationId = json.SelectStringToken(nameof(RegistrationId)),
                PushHandle = json.SelectStringToken(nameof(PushHandle))
            };
        }
    }
}
