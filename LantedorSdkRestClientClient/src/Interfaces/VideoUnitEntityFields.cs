namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// The VideoUnitEntityFields
    /// </summary>
    public class VideoUnitEntityFields : UnitEntityFields
    {
        /// <summary> The AuthenticationSchemeField </summary>
        public const string AuthenticationSchemeField = "AuthenticationScheme";

        /// <summary> The CertificateValidationInfoField </summary>
        public const string CertificateValidationInfoField = "CertificateValidationInfo";

        /// <summary> The CommandPortField </summary>
        public const string CommandPortField = "CommandPort";

        /// <summary> The ConnectionAddressField </summary>
        public const string ConnectionAddressField = "ConnectionAddress";

        /// <summary> The DhcpField </summary>
        public const string DhcpField = "Dhcp";

        /// <summary> The DiscoveryPortField </summary>
        public const string DiscoveryPortField = "DiscoveryPort";

        /// <summary> The FirmwareUpgradePortField </summary>
        public const string FirmwareUpgradePortField = "FirmwareUpgradePort";

        /// <summary> The FirstAddFeatureSetField </summary>
        public const string FirstAddFeatureSetField = "FirstAddFeatureSet";

        /// <summary> The GatewayField </summary>
        public const string GatewayField = "Gateway";

        /// <summary> The HardwareVersionField </summary>
        public const string HardwareVersionField = "HardwareVersion";

        /// <summary> The HostNameField </summary>
        public const string HostNameField = "HostName";

        /// <summary> The IsRestrictedUnitField </summary>
        public const string IsRestrictedUnitField = "IsRestrictedUnit";

        /// <summary> The LastPasswordChangeField </summary>
        public const string LastPasswordChangeField = "LastPasswordChange";

        /// <summary> The LegacyConfigurationsField </summary>
        public const string LegacyConfigurationsField = "LegacyConfigurations";

        /// <summary> The PasswordStrengthField </summary>
        public const string PasswordStrengthField = "PasswordStrength";

        /// <summary> The PrefixLengthField </summary>
        public const string PrefixLengthField = "PrefixLength";

        /// <summary> The ProxyIdentifierField </summary>
        public const string ProxyIdentifierField = "ProxyIdentifier";

        /// <summary> The SecureConnectionField </summary>
        public const string SecureConnectionField = "SecureConnection";

        /// <summary> The SubnetMaskField </summary>
        public const string SubnetMaskField = "SubnetMask";

        /// <summary> The SupportsAudioField </summary>
        public const string SupportsAudioField = "SupportsAudio";

        /// <summary> The SupportsChangeCommandPortField </summary>
        public const string SupportsChangeCommandPortField = "SupportsChangeCommandPort";

        /// <summary> The SupportsChangeDiscoveryPortField </summary>
        public const string SupportsChangeDiscoveryPortField = "SupportsChangeDiscoveryPort";

        /// <summary> The SupportsChangeIPField </summary>
        public const string SupportsChangeIPField = "SupportsChangeIP";

        /// <summary> The SupportsFirmwareUpgradeField </summary>
        public const string SupportsFirmwareUpgradeField = "SupportsFirmwareUpgrade";

        /// <summary> The SupportsIdentifyField </summary>
        public const string SupportsIdentifyField = "SupportsIdentify";

        /// <summary> The SupportsRebootField </summary>
        public const string SupportsRebootField = "SupportsReboot";

        /// <summary> The SupportsSSLField </summary>
        public const string SupportsSSLField = "SupportsSSL";

        /// <summary> The UseDefaultCredentialsField </summary>
        public const string UseDefaultCredentialsField = "UseDefaultCredentials";

        /// <summary> The WebPageField </summary>
        public const string WebPageField = "WebPage";
        /// <summary>
        /// Constructor
        /// </summary>
        public VideoUnitEntityFields()
        { }

    }
}
