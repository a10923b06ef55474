namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// The field names every entity has; the classes for each entity type derive from it.
    /// </summary>
    public class EntityFields
    {
        public const string DescriptionField = "Description";
        public const string EntityTypeField = "EntityType";
        public const string IdField = "Id";
        public const string NameField = "Name";
        public const string RunningStateField = "RunningState";
    }

    /// <summary>Field names of located entities.</summary>
    public class LocatableEntityFields : EntityFields
    {
    }

    /// <summary>Field names of users and user groups.</summary>
    public class PrivilegedEntityFields : EntityFields
    {
    }

    /// <summary>Field names of authentication roles.</summary>
    public class AuthenticationRoleEntityFields : RoleEntityFields
    {
    }

    /// <summary>Field names of federation roles.</summary>
    public class FederationBaseRoleEntityFields : RoleEntityFields
    {
    }

    /// <summary>Field names of plugin roles.</summary>
    public class PluginRoleEntityFields : RoleEntityFields
    {
    }
}
