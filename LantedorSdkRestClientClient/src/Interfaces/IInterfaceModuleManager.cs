using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of InterfaceModuleManager its callers use.</summary>
    public interface IInterfaceModuleManager : IFieldObject
    {

    }
}
