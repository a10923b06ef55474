using Lantedor.Sdk.Rest.Client.Helpers;


namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of Certificate its callers use.</summary>
    public interface ICertificate : IFieldObject
    {
        string Thumbprint { get; set; }
        string RawData { get; set; }
    }
}
