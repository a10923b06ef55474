using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// Represent the undecoded weigand data
    /// </summary>
    public interface IUndecodedWeigandInfo : IFieldObject
	{
        /// <summary>
        /// Carries only a unique id string.
        /// </summary>
        string UniqueId { get; set; }
    }
}
