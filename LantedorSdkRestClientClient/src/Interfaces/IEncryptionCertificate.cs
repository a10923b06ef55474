using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of EncryptionCertificate its callers use.</summary>
    public interface IEncryptionCertificate : IFieldObject
    {
        int Id { get; set; }
        string Cert { get; set; }
        void InitializeAllFields();
    }
}
