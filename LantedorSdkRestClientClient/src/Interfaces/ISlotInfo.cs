using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// Information for a slot
    /// </summary>
    public interface ISlotInfo : IFieldObject
    {
        /// <summary>
        /// Count is a plain integer on a slot.
        /// </summary>
        int Count { get; set; }

       
    }
}
