using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of ArmData its callers use.</summary>
    public interface IArmData : IFieldObject
    {
        string Timing { get; set; }
        string Type { get; set; }
    }
}
