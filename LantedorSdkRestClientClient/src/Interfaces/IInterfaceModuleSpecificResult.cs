using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of InterfaceModuleSpecificResult its callers use.</summary>
    public interface IInterfaceModuleSpecificResult : IFieldObject
    {
        string XmlInfo { get; set; }
        void InitializeAllFields();
    }
}
