/*
 * A field object that describes a rectangle by its top-left and bottom-right ICoordinate corners,
 * each settable on its own.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    [GeneratedInterface(ClassBase = typeof(FieldObject))]
    public interface ILatLngRectangle : IFieldObject
    {
        #region Properties 
        ICoordinate BottomRight { get; set; }

        ICoordinate TopLeft { get; set; }
        #endregion
    }
}
