using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Mobile.Client.Model
{
    /// <summary>
    /// The service information of the server the mobile client is logged on.
    /// </summary>
    public class MobileServiceInfo : RestServiceInfo
    {
    }
}
