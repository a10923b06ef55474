using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of FederationEvent its callers use.</summary>
    public interface IFederationEvent : IFieldObject
    {
        string Id { get; set; }
        bool Enabled { get; set; }
        void InitializeAllFields();
    }
}
