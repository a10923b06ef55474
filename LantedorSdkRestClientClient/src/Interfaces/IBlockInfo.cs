using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of BlockInfo its callers use.</summary>
    public interface IBlockInfo : IFieldObject
    {
        DateTime StartTime { get; set; }
        DateTime EndTime { get; set; }
        void InitializeAllFields();
    }
}
