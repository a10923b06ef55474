using System;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of HotAction its callers use.</summary>
    public interface IHotAction : IFieldObject
    {
        Guid Id { get; set; }

        string Description { get; set; }
    }
}
