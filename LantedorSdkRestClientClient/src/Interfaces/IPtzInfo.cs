/*
 * A field object that pairs an integer Id with a Name string for one PTZ entry. Six roles are
 * listed as supporting it.
 */
#pragma warning disable 1591
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using Lantedor.Sdk.Rest.Client.Attributes;
    using Lantedor.Sdk.Rest.Client.Client.Queries;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    /// Supported by: CarRecognition, ContinuousMediaEvents, Directory, HID, LicensePlateRecognition, Omnicast
    /// </summary>
    public interface IPtzInfo : IFieldObject
    {
        /// <summary>
        /// Id is a plain int, not a Guid, unlike the identifiers on most entities in this
        /// namespace.
        /// </summary>
        int Id
        {
            get;
            set;
        }

        string Name
        {
            get;
            set;
        }
    }
}
