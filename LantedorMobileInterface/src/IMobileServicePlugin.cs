using Lantedor.Mobile.Interface.Configuration;
using Lantedor.Sdk.Rest.Client.Role;

namespace Lantedor.Mobile.Interface
{
    /// <summary>
    /// A plugin of the mobile server role, configured by <see cref="MobileConfig"/>.
    /// </summary>
    public interface IMobileServicePlugin : IServicePlugin<MobileConfig>
    {
    }
}
