namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// The RoleEntityFields
    /// </summary>
    public class RoleEntityFields : EntityFields
    {
        /// <summary> The ApiUrlPrefixesField </summary>
        public const string ApiUrlPrefixesField = "ApiUrlPrefixes";

        /// <summary> The AutomaticBackupFileCountField </summary>
        public const string AutomaticBackupFileCountField = "AutomaticBackupFileCount";

        /// <summary> The AutomaticBackupFrequencyField </summary>
        public const string AutomaticBackupFrequencyField = "AutomaticBackupFrequency";

        /// <summary> The AutomaticBackupTimeField </summary>
        public const string AutomaticBackupTimeField = "AutomaticBackupTime";

        /// <summary> The BackupFolderField </summary>
        public const string BackupFolderField = "BackupFolder";

        /// <summary> The DatabaseFolderField </summary>
        public const string DatabaseFolderField = "DatabaseFolder";

        /// <summary> The DatabaseInstanceField </summary>
        public const string DatabaseInstanceField = "DatabaseInstance";

        /// <summary> The DatabaseNameField </summary>
        public const string DatabaseNameField = "DatabaseName";

        /// <summary> The DisabledField </summary>
        public const string DisabledField = "Disabled";

        /// <summary> The EnableAutomaticBackupField </summary>
        public const string EnableAutomaticBackupField = "EnableAutomaticBackup";

        /// <summary> The EnableBackupCompressionField </summary>
        public const string EnableBackupCompressionField = "EnableBackupCompression";

        /// <summary> The EncryptDatabaseConnectionField </summary>
        public const string EncryptDatabaseConnectionField = "EncryptDatabaseConnection";

        /// <summary> The EnforceDatabaseServerCertificateField </summary>
        public const string EnforceDatabaseServerCertificateField = "EnforceDatabaseServerCertificate";

        /// <summary> The ForceExecutionByPriorityField </summary>
        public const string ForceExecutionByPriorityField = "ForceExecutionByPriority";

        /// <summary> The GroupField </summary>
        public const string GroupField = "Group";

        /// <summary> The NotificationsDatabaseUsageField </summary>
        public const string NotificationsDatabaseUsageField = "NotificationsDatabaseUsage";

        /// <summary> The NotificationsDatabaseUsageAsPercentageField </summary>
        public const string NotificationsDatabaseUsageAsPercentageField = "NotificationsDatabaseUsageAsPercentage";

        /// <summary> The NotificationsDiskSpaceField </summary>
        public const string NotificationsDiskSpaceField = "NotificationsDiskSpace";

        /// <summary> The NotificationsRemainingGbField </summary>
        public const string NotificationsRemainingGbField = "NotificationsRemainingGb";

        /// <summary> The NotifyOnlyWhenLimitIsReachedField </summary>
        public const string NotifyOnlyWhenLimitIsReachedField = "NotifyOnlyWhenLimitIsReached";

        /// <summary> The RoleSubTypeField </summary>
        public const string RoleSubTypeField = "RoleSubType";

        /// <summary> The RoleTypeIdField </summary>
        public const string RoleTypeIdField = "RoleTypeId";

        /// <summary> The ServerField </summary>
        public const string ServerField = "Server";

        /// <summary> The SpecificXmlField </summary>
        public const string SpecificXmlField = "SpecificXml";
        /// <summary>
        /// Constructor
        /// </summary>
        public RoleEntityFields()
        { }

    }
}
