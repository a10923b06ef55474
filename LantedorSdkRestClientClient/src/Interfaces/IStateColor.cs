using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// This interface specify the structure of a state color
    /// </summary>
    public interface IStateColor : IFieldObject
    {
        /// <summary>
        /// Pairs a state number with a color string and a visibility flag.
        /// </summary>
        int State { get; set; }

        string Color { get; set; }

        bool Visible { get; set; }

        
    }
}
