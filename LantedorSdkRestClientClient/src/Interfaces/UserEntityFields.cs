namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// The UserEntityFields
    /// </summary>
    public class UserEntityFields : PrivilegedEntityFields
    {
        /// <summary> The AppendMapToIncidentContentField </summary>
        public const string AppendMapToIncidentContentField = "AppendMapToIncidentContent";

        /// <summary> The AreIncidentMonitoringTasksSynchronizedField </summary>
        public const string AreIncidentMonitoringTasksSynchronizedField = "AreIncidentMonitoringTasksSynchronized";

        /// <summary> The AutoLogOffIsActivatedField </summary>
        public const string AutoLogOffIsActivatedField = "AutoLogOffIsActivated";

        /// <summary> The AutomaticallyChangeIncidentStateField </summary>
        public const string AutomaticallyChangeIncidentStateField = "AutomaticallyChangeIncidentState";

        /// <summary> The DefaultMapIdField </summary>
        public const string DefaultMapIdField = "DefaultMapId";

        /// <summary> The DefaultMeasurementSystemField </summary>
        public const string DefaultMeasurementSystemField = "DefaultMeasurementSystem";

        /// <summary> The FirstNameField </summary>
        public const string FirstNameField = "FirstName";

        /// <summary> The HideAreaViewForIncidentField </summary>
        public const string HideAreaViewForIncidentField = "HideAreaViewForIncident";

        /// <summary> The IncidentContentSpecificScreenField </summary>
        public const string IncidentContentSpecificScreenField = "IncidentContentSpecificScreen";

        /// <summary> The IncludeAuditMetadataField </summary>
        public const string IncludeAuditMetadataField = "IncludeAuditMetadata";

        /// <summary> The IsActiveField </summary>
        public const string IsActiveField = "IsActive";

        /// <summary> The IsDomainDisplayedField </summary>
        public const string IsDomainDisplayedField = "IsDomainDisplayed";

        /// <summary> The IsOptionsAlreadyImportedField </summary>
        public const string IsOptionsAlreadyImportedField = "IsOptionsAlreadyImported";

        /// <summary> The IsPrivateTasksSortedByTypeField </summary>
        public const string IsPrivateTasksSortedByTypeField = "IsPrivateTasksSortedByType";

        /// <summary> The IsPublicTasksSortedByTypeField </summary>
        public const string IsPublicTasksSortedByTypeField = "IsPublicTasksSortedByType";

        /// <summary> The LastMobileApplicationIdField </summary>
        public const string LastMobileApplicationIdField = "LastMobileApplicationId";

        /// <summary> The LastNameField </summary>
        public const string LastNameField = "LastName";

        /// <summary> The LastSelectedBadgeTemplateField </summary>
        public const string LastSelectedBadgeTemplateField = "LastSelectedBadgeTemplate";

        /// <summary> The LastSelectedBypassAntipassbackRulesOptionField </summary>
        public const string LastSelectedBypassAntipassbackRulesOptionField = "LastSelectedBypassAntipassbackRulesOption";

        /// <summary> The LastSelectedCameraForSnapshotField </summary>
        public const string LastSelectedCameraForSnapshotField = "LastSelectedCameraForSnapshot";

        /// <summary> The LastSelectedCardholderGroupField </summary>
        public const string LastSelectedCardholderGroupField = "LastSelectedCardholderGroup";

        /// <summary> The LastSelectedCredentialConfigurationField </summary>
        public const string LastSelectedCredentialConfigurationField = "LastSelectedCredentialConfiguration";

        /// <summary> The LastSelectedCredentialFormatField </summary>
        public const string LastSelectedCredentialFormatField = "LastSelectedCredentialFormat";

        /// <summary> The LastSelectedPartitionField </summary>
        public const string LastSelectedPartitionField = "LastSelectedPartition";

        /// <summary> The LastSelectedSaveAsPublicTaskField </summary>
        public const string LastSelectedSaveAsPublicTaskField = "LastSelectedSaveAsPublicTask";

        /// <summary> The LastSelectedTemporaryCardExpirationField </summary>
        public const string LastSelectedTemporaryCardExpirationField = "LastSelectedTemporaryCardExpiration";

        /// <summary> The LastSelectedUseExtendedGrantTimeOptionField </summary>
        public const string LastSelectedUseExtendedGrantTimeOptionField = "LastSelectedUseExtendedGrantTimeOption";

        /// <summary> The LastSelectedVisitorEscortField </summary>
        public const string LastSelectedVisitorEscortField = "LastSelectedVisitorEscort";

        /// <summary> The LastSelectedVisitorEscort2Field </summary>
        public const string LastSelectedVisitorEscort2Field = "LastSelectedVisitorEscort2";

        /// <summary> The LastSelectedVisitorEscortMandatoryField </summary>
        public const string LastSelectedVisitorEscortMandatoryField = "LastSelectedVisitorEscortMandatory";

        /// <summary> The LastSelectedVisitorExpirationTimeField </summary>
        public const string LastSelectedVisitorExpirationTimeField = "LastSelectedVisitorExpirationTime";

        /// <summary> The LastSelectedVisitorGroupField </summary>
        public const string LastSelectedVisitorGroupField = "LastSelectedVisitorGroup";

        /// <summary> The MaxConcurrentLogonsField </summary>
        public const string MaxConcurrentLogonsField = "MaxConcurrentLogons";

        /// <summary> The MeasurementSystemField </summary>
        public const string MeasurementSystemField = "MeasurementSystem";

        /// <summary> The MinumumIncidentPriorityInTrayField </summary>
        public const string MinumumIncidentPriorityInTrayField = "MinumumIncidentPriorityInTray";

        /// <summary> The NeedChangePasswordField </summary>
        public const string NeedChangePasswordField = "NeedChangePassword";

        /// <summary> The ObfuscateEntityNamesField </summary>
        public const string ObfuscateEntityNamesField = "ObfuscateEntityNames";

        /// <summary> The OpenIncidentContentInSpecificScreenField </summary>
        public const string OpenIncidentContentInSpecificScreenField = "OpenIncidentContentInSpecificScreen";

        /// <summary> The PasswordField </summary>
        public const string PasswordField = "Password";

        /// <summary> The PasswordExpirationField </summary>
        public const string PasswordExpirationField = "PasswordExpiration";

        /// <summary> The PasswordLastModifiedField </summary>
        public const string PasswordLastModifiedField = "PasswordLastModified";

        /// <summary> The QueryUsingDeviceTimeZonesField </summary>
        public const string QueryUsingDeviceTimeZonesField = "QueryUsingDeviceTimeZones";

        /// <summary> The ShowAllIncidentsOnDefaultMapField </summary>
        public const string ShowAllIncidentsOnDefaultMapField = "ShowAllIncidentsOnDefaultMap";

        /// <summary> The ShowMapAssistantField </summary>
        public const string ShowMapAssistantField = "ShowMapAssistant";

        /// <summary> The SkipPtzEvaluationField </summary>
        public const string SkipPtzEvaluationField = "SkipPtzEvaluation";

        /// <summary> The SpecificTimezoneField </summary>
        public const string SpecificTimezoneField = "SpecificTimezone";

        /// <summary> The ThumbnailIdField </summary>
        public const string ThumbnailIdField = "ThumbnailId";

        /// <summary> The UseDeviceTimezoneField </summary>
        public const string UseDeviceTimezoneField = "UseDeviceTimezone";

        /// <summary> The UseTimezoneAbbreviationsField </summary>
        public const string UseTimezoneAbbreviationsField = "UseTimezoneAbbreviations";

        /// <summary> The WebClientLanguageField </summary>
        public const string WebClientLanguageField = "WebClientLanguage";
        /// <summary>
        /// Constructor
        /// </summary>
        public UserEntityFields()
        { }

    }
}
