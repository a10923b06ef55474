namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// The UserGroupEntityFields
    /// </summary>
    public class UserGroupEntityFields : PrivilegedEntityFields
    {
        /// <summary> The ExternalUniqueIdField </summary>
        public const string ExternalUniqueIdField = "ExternalUniqueId";

        /// <summary> The ExternalUniqueIdProviderField </summary>
        public const string ExternalUniqueIdProviderField = "ExternalUniqueIdProvider";

        /// <summary> The SkipPtzEvaluationField </summary>
        public const string SkipPtzEvaluationField = "SkipPtzEvaluation";
        /// <summary>
        /// Constructor
        /// </summary>
        public UserGroupEntityFields()
        { }

    }
}
