using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of FileCacheItem its callers use.</summary>
    public interface IFileCacheItem : IFieldObject
    {
        byte[] Data { get; set; }
        string Context { get; set; }
        string Extension { get; set; }
        void InitializeAllFields();
    }
}
