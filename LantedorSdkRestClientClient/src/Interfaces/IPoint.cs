/*
 * A two-dimensional point stored as a field object with settable double X and Y coordinates. No
 * role is listed as supporting it.
 */
#pragma warning disable 1591
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using Lantedor.Sdk.Rest.Client.Attributes;
    using Lantedor.Sdk.Rest.Client.Client.Queries;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    /// Supported by: not supported by any role.
    /// </summary>
    public interface IPoint : IFieldObject
    {
        double X
        {
            get;
            set;
        }

        double Y
        {
            get;
            set;
        }
    }
}
