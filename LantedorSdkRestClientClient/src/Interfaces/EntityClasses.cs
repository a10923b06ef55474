/*
 * Groups string constants by entity type: each class lists the field names of one kind of entity,
 * and each constant's value is its own identifier with the trailing "Field" removed
 * (TwoManRuleEnabledField holds "TwoManRuleEnabled"). The classes form an inheritance tree over
 * base classes such as EntityFields, RoleEntityFields, UnitEntityFields and AgentEntityFields. A
 * derived class therefore exposes its own constants plus every constant it inherits;
 * ArchiverAgentEntityFields, for instance, also reaches AgentTypeField and RoleIdField through
 * AgentEntityFields. No class holds state or methods; each member is a const string, so its value
 * is fixed at compile time and copied into any assembly that uses it.
 */
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// Adds one name to the unit field set, so ExtensionTypeField and every UnitEntityFields
    /// constant are reachable through this class.
    /// </summary>
    public class AccessControlUnitEntityFields : UnitEntityFields
    {
        #region Fields

        /// <summary>
        /// Because this is a const, changing the value takes effect in another assembly only after
        /// that assembly is recompiled.
        /// </summary>
        public const string ExtensionTypeField = "ExtensionType";

        #endregion
    }

    /// <summary>
    /// Extends the role field set with four settings, two flags among them, that appear in no other
    /// class here.
    /// </summary>
    public class AccessManagerRoleEntityFields : RoleEntityFields
    {
        #region Fields

        public const string ActivateGlobalAntiPassbackField = "ActivateGlobalAntiPassback";
        public const string ActivatePeerToPeerField = "ActivatePeerToPeer";
        public const string KeepHistoryField = "KeepHistory";
        public const string LogRetentionDaysField = "LogRetentionDays";

        #endregion
    }

    /// <summary>
    /// Holds the base access point names; AreaAccessPointEntityFields builds on it, so any name
    /// added here also shows up there.
    /// </summary>
    public class AccessPointEntityFields : EntityFields
    {
        #region Fields

        public const string AccessPointSideField = "AccessPointSide";
        public const string AccessPointTypeField = "AccessPointType";
        public const string DeviceStateField = "DeviceState";
        /// <summary>
        /// The value is the bare word "Parent", so it can collide with a same-named constant that a
        /// derived class might declare.
        /// </summary>
        public const string ParentField = "Parent";
        public const string TwoManRuleEnabledField = "TwoManRuleEnabled";

        #endregion
    }

    /// <summary>
    /// Gets its names from EntityFields directly, not from AccessPointEntityFields, so
    /// AccessPointTypeField or ParentField are not reachable through it.
    /// </summary>
    public class AccessPointRuleEntityFields : EntityFields
    {
        #region Fields

        public const string AccessPointRuleTypeField = "AccessPointRuleType";
        public const string DefaultRuleField = "DefaultRule";
        public const string EndTimeField = "EndTime";
        public const string PositiveField = "Positive";
        public const string ScheduleField = "Schedule";
        public const string StartTimeField = "StartTime";

        #endregion
    }

    /// <summary>
    /// Has the longest role-level list in this file and sits beside ArchiverRoleEntityFields and
    /// AccessManagerRoleEntityFields under RoleEntityFields, sharing only what that base declares.
    /// </summary>
    public class ActiveDirectoryRoleEntityFields : RoleEntityFields
    {
        #region Fields

        public const string ConnectionStatusField = "ConnectionStatus";
        public const string DCField = "DC";
        public const string DefaultBadgeTemplateField = "DefaultBadgeTemplate";
        public const string DefaultCardFormatField = "DefaultCardFormat";
        public const string DomainField = "Domain";
        public const string ExternalAddressField = "ExternalAddress";
        public const string MaxPictureSizeField = "MaxPictureSize";
        public const string MaxPictureSizeLimitField = "MaxPictureSizeLimit";
        public const string NetBiosNameField = "NetBiosName";
        public const string PartitionGuidField = "PartitionGuid";
        /// <summary>
        /// Holds only the field name "Password", not a credential; the same holds for
        /// DatabasePasswordField and TelnetPasswordField further down.
        /// </summary>
        public const string PasswordField = "Password";
        public const string StatusField = "Status";
        public const string UploadPicturesToActiveDirectoryField = "UploadPicturesToActiveDirectory";
        public const string UseApplicationCredentialsField = "UseApplicationCredentials";
        public const string UseDCField = "UseDC";
        public const string UseGlobalCatalogField = "UseGlobalCatalog";
        public const string UsernameField = "Username";
        public const string UseSSLConnectionField = "UseSSLConnection";

        #endregion
    }

    /// <summary>
    /// Declares nothing, so it exposes exactly the constants of AuthenticationRoleEntityFields
    /// under a more specific name.
    /// </summary>
    public class AdfsRoleEntityFields : AuthenticationRoleEntityFields
    {
    }

    /// <summary>
    /// Base class for ArchiverAgentEntityFields; a name added here becomes reachable through that
    /// class too.
    /// </summary>
    public class AgentEntityFields : EntityFields
    {
        #region Fields

        public const string AgentTypeField = "AgentType";
        public const string RoleIdField = "RoleId";
        public const string ServerIdField = "ServerId";
        public const string ServerInfoField = "ServerInfo";
        public const string SpecificConfigXmlField = "SpecificConfigXml";
        public const string XmlDataField = "XmlData";

        #endregion
    }

    /// <summary>
    /// Holds alarm settings directly on EntityFields, since no intermediate base sits between them.
    /// </summary>
    public class AlarmEntityFields : EntityFields
    {
        #region Fields

        public const string AlarmRecordingTimeField = "AlarmRecordingTime";
        public const string AlarmVideoModeField = "AlarmVideoMode";
        public const string AudioFileField = "AudioFile";
        public const string AutoAckAfterField = "AutoAckAfter";
        public const string CanBeInvestigatedField = "CanBeInvestigated";
        public const string ColorField = "Color";
        public const string CreateIncidentField = "CreateIncident";
        public const string DistributionModeField = "DistributionMode";
        public const string DwellTimeField = "DwellTime";
        public const string EnableProcedureField = "EnableProcedure";
        public const string PlaybackPreTriggerTimeField = "PlaybackPreTriggerTime";
        public const string PreviewDefaultPositionField = "PreviewDefaultPosition";
        public const string PreviewSourceVideoModeField = "PreviewSourceVideoMode";
        public const string PriorityField = "Priority";
        public const string ProcedureField = "Procedure";
        public const string ProtectVideoPeriodField = "ProtectVideoPeriod";
        public const string RearmThresholdField = "RearmThreshold";

        #endregion
    }

    /// <summary>
    /// Empty; through it only the EntityFields constants can be reached.
    /// </summary>
    public class AlarmManagerFields : EntityFields
    {
    }

    /// <summary>
    /// Holds the names for application entities, all taken directly from EntityFields.
    /// </summary>
    public class ApplicationEntityFields : EntityFields
    {
        #region Fields

        public const string ApplicationVersionField = "ApplicationVersion";
        public const string AppTypeField = "AppType";
        public const string ExternalApplicationOwnerField = "ExternalApplicationOwner";
        public const string IsInBackwardCompatibilityModeField = "IsInBackwardCompatibilityMode";
        public const string LastLoggedTimestampField = "LastLoggedTimestamp";
        public const string LastLoggedUserField = "LastLoggedUser";
        public const string LoggedUserField = "LoggedUser";
        public const string MachineNameField = "MachineName";
        public const string StreamingVersionField = "StreamingVersion";
        public const string VersionField = "Version";

        #endregion
    }

    /// <summary>
    /// Inherits AgentEntityFields, so it combines the general agent names with the archiver agent's
    /// database, backup, notification and port names.
    /// </summary>
    public class ArchiverAgentEntityFields : AgentEntityFields
    {
        #region Fields

        public const string ArchiveBackupPathField = "ArchiveBackupPath";
        public const string ArchivingPriorityField = "ArchivingPriority";
        public const string AutomaticBackupFileCountField = "AutomaticBackupFileCount";
        public const string AutomaticBackupFrequencyField = "AutomaticBackupFrequency";
        public const string AutomaticBackupTimeField = "AutomaticBackupTime";
        public const string BackupFolderField = "BackupFolder";
        /// <summary>
        /// Has the same value as ArchiverRoleEntityFields.BackupRetentionPeriodField; because the
        /// two classes sit in separate hierarchies, neither hides the other, and a bare string
        /// can't show which class it came from.
        /// </summary>
        public const string BackupRetentionPeriodField = "BackupRetentionPeriod";
        public const string DatabaseFolderField = "DatabaseFolder";
        public const string DatabaseInstanceField = "DatabaseInstance";
        public const string DatabaseNameField = "DatabaseName";
        public const string DatabasePasswordField = "DatabasePassword";
        public const string DatabaseUserField = "DatabaseUser";
        public const string DeleteOldBackupFilesOnDiskFullField = "DeleteOldBackupFilesOnDiskFull";
        public const string EnableAutomaticBackupField = "EnableAutomaticBackup";
        public const string EnableBackupCompressionField = "EnableBackupCompression";
        public const string NotificationsDatabaseUsageField = "NotificationsDatabaseUsage";
        public const string NotificationsDatabaseUsageAsPercentageField = "NotificationsDatabaseUsageAsPercentage";
        public const string NotificationsDiskSpaceField = "NotificationsDiskSpace";
        public const string NotificationsOnlyWhenLimitIsReachedField = "NotificationsOnlyWhenLimitIsReached";
        public const string NotificationsRemainingGbField = "NotificationsRemainingGb";
        public const string RtspPortField = "RtspPort";
        public const string RtspPortUnitControlField = "RtspPortUnitControl";
        public const string TelnetPortField = "TelnetPort";

        #endregion
    }

    /// <summary>
    /// Builds on RoleEntityFields rather than on ArchiverAgentEntityFields, so agent-level names
    /// such as DatabaseNameField can't be reached through it.
    /// </summary>
    public class ArchiverRoleEntityFields : RoleEntityFields
    {
        #region Fields

        public const string ArchiveBackupMaxBandwidthField = "ArchiveBackupMaxBandwidth";
        public const string ArchiveFileSizeEnabledField = "ArchiveFileSizeEnabled";
        public const string ArchivingLoadThresholdField = "ArchivingLoadThreshold";
        public const string AudioRecordingField = "AudioRecording";
        public const string AutodiscoverAreaField = "AutodiscoverArea";
        public const string BackupRetentionPeriodField = "BackupRetentionPeriod";
        public const string DefaultManualRecordingTimeField = "DefaultManualRecordingTime";
        public const string DeleteOldFilesOnDiskFullField = "DeleteOldFilesOnDiskFull";
        public const string EnableArchiveConsolidationField = "EnableArchiveConsolidation";
        public const string EnableAutomaticCleanupField = "EnableAutomaticCleanup";
        public const string EnableCloudArchivesField = "EnableCloudArchives";
        public const string EnableEdgePlaybackRequestsField = "EnableEdgePlaybackRequests";
        public const string EnableThumbnailsRequestsField = "EnableThumbnailsRequests";
        public const string EncryptionEnabledField = "EncryptionEnabled";
        public const string EncryptionTypeField = "EncryptionType";
        public const string IsVideoWatermarkingField = "IsVideoWatermarking";
        public const string MaximumSimultaneousDownloadField = "MaximumSimultaneousDownload";
        public const string MaximumVideoLenghtField = "MaximumVideoLenght";
        public const string MaximumVideoSizeField = "MaximumVideoSize";
        public const string MetadataRecordingField = "MetadataRecording";
        public const string PostEventRecordingTimeField = "PostEventRecordingTime";
        public const string PreEventRecordingTimeField = "PreEventRecordingTime";
        public const string PrimaryArchiverIdField = "PrimaryArchiverId";
        public const string ProtectedVideoThresholdField = "ProtectedVideoThreshold";
        public const string RedundantArchivingField = "RedundantArchiving";
        public const string TelnetEnabledField = "TelnetEnabled";
        public const string TelnetPasswordField = "TelnetPassword";

        #endregion
    }

    /// <summary>
    /// Third level of the access point tree: EntityFields, then AccessPointEntityFields, then this
    /// class, which adds AreaField.
    /// </summary>
    public class AreaAccessPointEntityFields : AccessPointEntityFields
    {
        #region Fields

        public const string AreaField = "Area";

        #endregion
    }

    /// <summary>
    /// Empty, like AlarmManagerFields, so only the inherited UnitEntityFields constants are
    /// reachable through it.
    /// </summary>
    public class UnitManagerFields : UnitEntityFields
    {
    }
}
