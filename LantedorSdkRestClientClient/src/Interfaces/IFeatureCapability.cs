using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of FeatureCapability its callers use.</summary>
    public interface IFeatureCapability : IFieldObject
    {
        string Id { get; set; }
        bool Supported { get; set; }
        void InitializeAllFields();
    }
}
