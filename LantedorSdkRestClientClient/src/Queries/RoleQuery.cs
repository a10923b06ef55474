/*
 * Narrows the entity query to roles or to servers by adding that entity type in the constructor.
 * The role query also appends its role type ids after every parameter the base query writes.
 */
namespace Lantedor.Sdk.Rest.Client.Queries
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>A query on the roles, by role type.</summary>
    public class RoleQuery : EntityQuery
    {
        public RoleQuery()
        {
            // EntityTypes has a public setter, so a caller who assigns a new list drops this
            // "Roles" entry.
            EntityTypes.Add("Roles");
        }

        public List<Guid> RoleTypeIds { get; } = new List<Guid>();

        public override void BuildQuery(ref StringBuilder sb)
        {
            base.BuildQuery(ref sb);
            // nameof makes the property name the query parameter name, so renaming RoleTypeIds
            // changes what the server is sent.
            QueryHelper.BuildElemList(ref sb, nameof(RoleTypeIds), RoleTypeIds);
        }
    }

    /// <summary>A query on the servers.</summary>
    public class ServerQuery : EntityQuery
    {
        public ServerQuery()
        {
            EntityTypes.Add("Servers");
        }
    }
}
