namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// The ZoneManagementRoleEntityFields
    /// </summary>
    public class ZoneManagementRoleEntityFields : RoleEntityFields
    {
        /// <summary> The KeepHistoryField </summary>
        public const string KeepHistoryField = "KeepHistory";

        /// <summary> The LogRetentionDaysField </summary>
        public const string LogRetentionDaysField = "LogRetentionDays";
        /// <summary>
        /// Constructor
        /// </summary>
        public ZoneManagementRoleEntityFields()
        { }

    }
}
