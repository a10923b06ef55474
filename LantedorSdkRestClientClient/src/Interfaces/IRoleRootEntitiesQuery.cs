namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Role root entities query object.
    /// </summary>
    public interface IRoleRootEntitiesQuery : IRootEntitiesQuery
    {
        /// <summary>
        /// Gets the selected entity types.
        /// </summary>
        List<string> EntityTypes { get; }

        /// <summary>
        /// Gets the Role's type ids.
        /// </summary>
        List<Guid> RoleTypeIds { get; }
    }
}
