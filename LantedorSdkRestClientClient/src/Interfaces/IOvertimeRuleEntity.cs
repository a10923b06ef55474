#pragma warning disable 1591
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System.Threading.Tasks;
    using Lantedor.Sdk.Rest.Client.Attributes;
    using Lantedor.Sdk.Rest.Client.Client.Queries;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    /// Supported by: GreenwayExt, LicensePlateRecognition, Omnicast, ParkingManagement
    /// </summary>
    public interface IOvertimeRuleEntity : IEntity, IRestObject
    {
        /// <summary>
        /// None of the rule fields carry FieldValidFlags.
        /// </summary>
        [Field("CarPosition")]
        string CarPosition
        {
            get;
            set;
        }

        [Field("Color")]
        string Color
        {
            get;
            set;
        }

        [Field("EnforcementType")]
        string EnforcementType
        {
            get;
            set;
        }

        /// <summary>
        /// Non-nullable int, so an unset day count reads as 0.
        /// </summary>
        [Field("NumberOfDays")]
        int NumberOfDays
        {
            get;
            set;
        }

        [Field("OvertimeType")]
        string OvertimeType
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

        /// <summary>
        /// Delete everything from element Overtimes.
        /// </summary>
        /// <returns>Returns the result of the REST service call.</returns>
        Task<IRestResponse> DeleteOvertimesAsync();

        /// <summary>
        /// Get the element Overtimes.
        /// </summary>
        /// <returns>The element.</returns>
        Task<IFieldObject> GetOvertimesAsync();

        /// <summary>
        /// Adds the given element to the collection Overtimes.
        /// </summary>
        /// <param name="value">The new element.</param>
        /// <returns>The added element.</returns>
        Task<IFieldObject> AddOvertimesAsync(IFieldObject value);
    }
}
