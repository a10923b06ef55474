#pragma warning disable 1591
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System.Threading.Tasks;
    using Lantedor.Sdk.Rest.Client.Attributes;
    using Lantedor.Sdk.Rest.Client.Client.Queries;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    /// Supported by: LicensePlateRecognition, ParkingManagement
    /// </summary>
    public interface IPermitEntity : IContentFileEntity, IEntity, IRestObject
    {
        /// <summary>
        /// Only Color is permit-specific styling; the two flags below are independent booleans.
        /// </summary>
        [Field("Color")]
        string Color
        {
            get;
            set;
        }

        [Field("DownloadOnlyAtLogon")]
        bool DownloadOnlyAtLogon
        {
            get;
            set;
        }

        [Field("ExpeditiveTransfer")]
        bool ExpeditiveTransfer
        {
            get;
            set;
        }

        /// <summary>
        /// Delete everything from element Polygons.
        /// </summary>
        /// <returns>Returns the result of the REST service call.</returns>
        Task<IRestResponse> DeletePolygonsAsync();

        /// <summary>
        /// Get the element Polygons.
        /// </summary>
        /// <returns>The element.</returns>
        Task<IFieldObject> GetPolygonsAsync();

        /// <summary>
        /// Adds the given element to the collection Polygons.
        /// </summary>
        /// <param name="value">The new element.</param>
        /// <returns>The added element.</returns>
        Task<IFieldObject> AddPolygonsAsync(IFieldObject value);
    }
}
