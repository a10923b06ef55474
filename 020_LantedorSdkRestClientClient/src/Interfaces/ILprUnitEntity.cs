using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Standard.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// Plate reader unit; both fields are read-only and have no valid-flags attribute.
    /// </summary>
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
