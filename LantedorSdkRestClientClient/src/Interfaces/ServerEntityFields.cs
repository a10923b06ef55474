namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// The ServerEntityFields
    /// </summary>
    public class ServerEntityFields : LocatableEntityFields
    {
        /// <summary> The DefaultDatabaseServerField </summary>
        public const string DefaultDatabaseServerField = "DefaultDatabaseServer";

        /// <summary> The DescriptiveOSVersionField </summary>
        public const string DescriptiveOSVersionField = "DescriptiveOSVersion";

        /// <summary> The DescriptiveProductVersionField </summary>
        public const string DescriptiveProductVersionField = "DescriptiveProductVersion";

        /// <summary> The ExactVersionField </summary>
        public const string ExactVersionField = "ExactVersion";

        /// <summary> The FullyQualifiedNameField </summary>
        public const string FullyQualifiedNameField = "FullyQualifiedName";

        /// <summary> The IsInBackwardCompatibilityModeField </summary>
        public const string IsInBackwardCompatibilityModeField = "IsInBackwardCompatibilityMode";

        /// <summary> The IsMainServerField </summary>
        public const string IsMainServerField = "IsMainServer";

        /// <summary> The IsProxyField </summary>
        public const string IsProxyField = "IsProxy";

        /// <summary> The MajorVersionField </summary>
        public const string MajorVersionField = "MajorVersion";

        /// <summary> The NetworkField </summary>
        public const string NetworkField = "Network";

        /// <summary> The OSVersionField </summary>
        public const string OSVersionField = "OSVersion";

        /// <summary> The PrivateAddressField </summary>
        public const string PrivateAddressField = "PrivateAddress";

        /// <summary> The PrivateAddressesField </summary>
        public const string PrivateAddressesField = "PrivateAddresses";

        /// <summary> The PrivateLegacyPortField </summary>
        public const string PrivateLegacyPortField = "PrivateLegacyPort";

        /// <summary> The PrivatePortField </summary>
        public const string PrivatePortField = "PrivatePort";

        /// <summary> The PublicAddressField </summary>
        public const string PublicAddressField = "PublicAddress";

        /// <summary> The RestBaseEndpointField </summary>
        public const string RestBaseEndpointField = "RestBaseEndpoint";

        /// <summary> The RootWebApplicationPathField </summary>
        public const string RootWebApplicationPathField = "RootWebApplicationPath";

        /// <summary> The SecureWebPortField </summary>
        public const string SecureWebPortField = "SecureWebPort";

        /// <summary> The ServerCertificateField </summary>
        public const string ServerCertificateField = "ServerCertificate";

        /// <summary> The ServerCertificateThumbprintField </summary>
        public const string ServerCertificateThumbprintField = "ServerCertificateThumbprint";

        /// <summary> The ServerTypeField </summary>
        public const string ServerTypeField = "ServerType";

        /// <summary> The WebPortField </summary>
        public const string WebPortField = "WebPort";
        /// <summary>
        /// Constructor
        /// </summary>
        public ServerEntityFields()
        { }

    }
}
