/*
 * A named map view with a scale factor, a center coordinate and a rectangular view area.
 */
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface IDefaultView : IFieldObject
    {
        string Name { get; set; }
        double ScaleFactor { get; set; }
        ICoordinate Center { get; set; }
        ILatLngRectangle ViewArea { get; set; }
    }
}
