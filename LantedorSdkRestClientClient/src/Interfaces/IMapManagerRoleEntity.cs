/*
 * Extends the role entity with three settable map manager fields, none flagged: a cache location
 * string, an int connection port and a default map Guid.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Client.Model;
using System;
using Lantedor.Sdk.Rest.Client.Attributes;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    [GeneratedInterface(ClassBase = typeof(RestObject))]
    public interface IMapManagerRoleEntity : IRoleEntity
    {
        #region Properties 
        [Field("CacheLocation")]
        string CacheLocation { get; set; }

        [Field("ConnectionPort")]
        int ConnectionPort { get; set; }

        [Field("DefaultMapId")]
        Guid DefaultMapId { get; set; }
        #endregion
    }
}
