using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of HotAction its callers use.</summary>
    public interface IHotAction : IFieldObject
    {
        string Description { get; set; }
    }
}
