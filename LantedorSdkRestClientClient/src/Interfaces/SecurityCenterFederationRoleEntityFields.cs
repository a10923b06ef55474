namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// The SecurityCenterFederationRoleEntityFields
    /// </summary>
    public class SecurityCenterFederationRoleEntityFields : FederationBaseRoleEntityFields
    {
        /// <summary> The DefaultStreamUsageField </summary>
        public const string DefaultStreamUsageField = "DefaultStreamUsage";

        /// <summary> The FederateAlarmsField </summary>
        public const string FederateAlarmsField = "FederateAlarms";

        /// <summary> The ForwardDirectoryReportsField </summary>
        public const string ForwardDirectoryReportsField = "ForwardDirectoryReports";

        /// <summary> The ResiliencyTimeoutInMillisecondsField </summary>
        public const string ResiliencyTimeoutInMillisecondsField = "ResiliencyTimeoutInMilliseconds";

        /// <summary> The RootAreaIdField </summary>
        public const string RootAreaIdField = "RootAreaId";

        /// <summary> The UseResilientConnectionField </summary>
        public const string UseResilientConnectionField = "UseResilientConnection";
        /// <summary>
        /// Constructor
        /// </summary>
        public SecurityCenterFederationRoleEntityFields()
        { }

    }
}
