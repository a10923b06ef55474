using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// The UnitEntityFields
    /// </summary>
    public class UnitEntityFields : LocatableEntityFields
    {
        /// <summary> The CanRebootField </summary>
        public const string CanRebootField = "CanReboot";

        /// <summary> The CertificateIdField </summary>
        public const string CertificateIdField = "CertificateId";

        /// <summary> The CertificateSigningRequestCommonNameField </summary>
        public const string CertificateSigningRequestCommonNameField = "CertificateSigningRequestCommonName";

        /// <summary> The ExtensionIdField </summary>
        public const string ExtensionIdField = "ExtensionId";

        /// <summary> The FirmwareVersionField </summary>
        public const string FirmwareVersionField = "FirmwareVersion";

        /// <summary> The IPAddressField </summary>
        public const string IPAddressField = "IPAddress";

        /// <summary> The IsUsingCertificateField </summary>
        public const string IsUsingCertificateField = "IsUsingCertificate";

        /// <summary> The LoginPolicyField </summary>
        public const string LoginPolicyField = "LoginPolicy";

        /// <summary> The ManufacturerField </summary>
        public const string ManufacturerField = "Manufacturer";

        /// <summary> The ModelField </summary>
        public const string ModelField = "Model";

        /// <summary> The PasswordField </summary>
        public const string PasswordField = "Password";

        /// <summary> The PhysicalAddressField </summary>
        public const string PhysicalAddressField = "PhysicalAddress";

        /// <summary> The PlatformVersionField </summary>
        public const string PlatformVersionField = "PlatformVersion";

        /// <summary> The SecureCommandPortField </summary>
        public const string SecureCommandPortField = "SecureCommandPort";

        /// <summary> The SerialNumberField </summary>
        public const string SerialNumberField = "SerialNumber";

        /// <summary> The SupportOutputDeviceStatesField </summary>
        public const string SupportOutputDeviceStatesField = "SupportOutputDeviceStates";

        /// <summary> The SupportsCertificateManagementField </summary>
        public const string SupportsCertificateManagementField = "SupportsCertificateManagement";

        /// <summary> The SupportServerControlledFirmwareUpgradeField </summary>
        public const string SupportServerControlledFirmwareUpgradeField = "SupportServerControlledFirmwareUpgrade";

        /// <summary> The SupportsPasswordChangeField </summary>
        public const string SupportsPasswordChangeField = "SupportsPasswordChange";

        /// <summary> The TimeZoneField </summary>
        public const string TimeZoneField = "TimeZone";

        /// <summary> The UsernameField </summary>
        public const string UsernameField = "Username";
        /// <summary>
        /// Constructor
        /// </summary>
        public UnitEntityFields()
        { }

    }
}
