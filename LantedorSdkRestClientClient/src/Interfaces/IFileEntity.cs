using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The FileEntity entity as its callers see it.</summary>
    public interface IFileEntity : IEntity
    {
        String XmlInfo { get; set; }
    }
}
