using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of ImportedGroup its callers use.</summary>
    public interface IImportedGroup : IFieldObject
    {
        void InitializeAllFields();
    }
}
