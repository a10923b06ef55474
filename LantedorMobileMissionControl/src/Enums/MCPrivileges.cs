namespace Lantedor.Mobile.MissionControl.Enums
{
    /// <summary>
    /// Privilege identifiers used for incident permission checks, as braced GUID strings.
    /// </summary>
    public class MCPrivileges
    {
        /// <summary>
        /// Incident Monitoring Privilege
        /// </summary>
        public const string IncidentMonitoringTaskPrivilege = "{5bd2cd08-6084-4aa2-8fb0-ca0a8f6d1030}";

        /// <summary>
        /// Trigger Incident Privilege
        /// </summary>
        public const string TriggerIncidentPrivilege = "{D0959ABB-B035-426A-B474-EBBB6F8FE76D}";

        /// <summary>
        /// View Incident Properties Privilege
        /// </summary>
        public const string ViewIncidentPropertiesPrivilege = "{380516B1-9B6E-4873-8B72-D2D77C5DABCD}";

        /// <summary>
        /// Take incident ownership Privilege.
        /// </summary>
        public const string TakeOwnership = "{F0BDEB0B-4696-4655-97D2-6368B45899FA}";

        /// <summary>
        /// Override Ownership privilege.
        /// </summary>
        public const string OverrideOwnership = "{802E26D5-DB95-404B-B569-B5F61DF2E9E6}";

        /// <summary>
        /// Forward Incident privilege.
        /// </summary>
        public const string ForwardIncident = "{4C1A653E-6B9B-448F-97AE-767D030EB0DF}";

        /// <summary>
        /// Transfer Incident privilege.
        /// </summary>
        public const string TransferIncident = "{9C8615FB-B61C-4E6A-820F-45A516CDC6DA}";

        /// <summary>
        /// Edit Incident priority privilege.
        /// </summary>
        public const string EditIncidentPriority = "{FBD95F37-5D3A-47F4-8576-D021A48F3E4C}";

        /// <summary>
        /// Add comment privilege.
        /// </summary>
        public const string AddIncidentComment = "{269B79D9-003D-4647-BA58-605D03B1CAD3}";
    }
}
