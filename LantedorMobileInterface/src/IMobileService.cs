/*
 * Mobile service configured with MobileConfig, exposing a read-only TestJigMode flag.
 */
using Lantedor.Mobile.Interface.Configuration;
using Lantedor.Sdk.Rest.Client.Role;

namespace Lantedor.Mobile.Interface
{
    public interface IMobileService : IService<MobileConfig>
    {
        bool TestJigMode { get; }
    }
}
