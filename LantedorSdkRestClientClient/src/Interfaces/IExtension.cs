using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of Extension its callers use.</summary>
    public interface IExtension : IFieldObject
    {
        Guid Id { get; set; }
        Guid ExtensionType { get; set; }
        void InitializeAllFields();
    }
}
