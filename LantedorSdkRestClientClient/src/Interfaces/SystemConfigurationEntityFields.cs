namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// The SystemConfigurationEntityFields
    /// </summary>
    public class SystemConfigurationEntityFields : EntityFields
    {
        /// <summary> The EnhancedPtzOnAllNewUnitField </summary>
        public const string EnhancedPtzOnAllNewUnitField = "EnhancedPtzOnAllNewUnit";

        /// <summary> The IsFirstRunField </summary>
        public const string IsFirstRunField = "IsFirstRun";

        /// <summary> The MaxImageFileSizeInKBField </summary>
        public const string MaxImageFileSizeInKBField = "MaxImageFileSizeInKB";

        /// <summary> The PasswordExpiryNotificationPeriodField </summary>
        public const string PasswordExpiryNotificationPeriodField = "PasswordExpiryNotificationPeriod";

        /// <summary> The PasswordMinCharacterField </summary>
        public const string PasswordMinCharacterField = "PasswordMinCharacter";

        /// <summary> The PasswordMinLowerCharacterField </summary>
        public const string PasswordMinLowerCharacterField = "PasswordMinLowerCharacter";

        /// <summary> The PasswordMinNumericalCharacterField </summary>
        public const string PasswordMinNumericalCharacterField = "PasswordMinNumericalCharacter";

        /// <summary> The PasswordMinSpecialCharacterField </summary>
        public const string PasswordMinSpecialCharacterField = "PasswordMinSpecialCharacter";

        /// <summary> The PasswordMinUpperCharacterField </summary>
        public const string PasswordMinUpperCharacterField = "PasswordMinUpperCharacter";

        /// <summary> The SecurityLevelField </summary>
        public const string SecurityLevelField = "SecurityLevel";

        /// <summary> The ThreatLevelField </summary>
        public const string ThreatLevelField = "ThreatLevel";

        /// <summary> The TotalActiveThreatLevelCountField </summary>
        public const string TotalActiveThreatLevelCountField = "TotalActiveThreatLevelCount";
        /// <summary>
        /// Constructor
        /// </summary>
        public SystemConfigurationEntityFields()
        { }

    }
}
