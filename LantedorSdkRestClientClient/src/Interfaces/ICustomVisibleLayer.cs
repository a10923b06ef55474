/*
 * A visibility flag for a layer id that nests the same type for its sublayers, so a whole tree of
 * layers can be described.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICustomVisibleLayer : IFieldObject
    {
        string Id { get; set; }
        bool IsVisible { get; set; }
        IList<ICustomVisibleLayer> SubLayers { get; set; }
    }
}
