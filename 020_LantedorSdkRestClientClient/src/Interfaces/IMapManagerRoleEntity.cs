using System;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Standard.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// Map manager role settings.
    /// </summary>
    [GeneratedInterface(ClassBase = typeof(RestObject))]
    public interface IMapManagerRoleEntity : IRoleEntity
    {
        #region Properties 
        [Field("CacheLocation")]
        string CacheLocation { get; set; }

        [Field("ConnectionPort")]
        int ConnectionPort { get; set; }

        /// <summary>
        /// Guid of the map shown by default.
        /// </summary>
        [Field("DefaultMapId")]
        Guid DefaultMapId { get; set; }
        #endregion
    }
}
