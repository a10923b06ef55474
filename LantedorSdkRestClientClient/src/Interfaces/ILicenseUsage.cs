/*
 * A field object reporting one license item: string id, description, type and value, an Active
 * flag, and Current and Max as int counts.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    [GeneratedInterface(ClassBase = typeof(FieldObject))]
    public interface ILicenseUsage : IFieldObject
    {
        #region Properties 
        string Id { get; set; }

        string Description { get; set; }

        string Type { get; set; }

        string Value { get; set; }

        int Current { get; set; }

        int Max { get; set; }

        bool Active { get; set; }
        #endregion
    }
}
