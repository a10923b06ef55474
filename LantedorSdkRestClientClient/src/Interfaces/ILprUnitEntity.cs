/*
 * Extends the unit entity with two read-only string fields, ExtendedInfo and LprUnitType, each
 * bound by name and carrying no FieldValidFlags.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Attributes;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    [GeneratedInterface(ClassBase = typeof(RestObject))]
    public interface ILprUnitEntity : IUnitEntity
    {
        #region Properties 
        [Field("ExtendedInfo")]
        string ExtendedInfo { get; }

        [Field("LprUnitType")]
        string LprUnitType { get; }
        #endregion
    }
}
