namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// The StreamEntityFields
    /// </summary>
    public class StreamEntityFields : EntityFields
    {
        /// <summary> The BlockSizeField </summary>
        public const string BlockSizeField = "BlockSize";

        /// <summary> The CameraField </summary>
        public const string CameraField = "Camera";

        /// <summary> The ConfiguredConnectionField </summary>
        public const string ConfiguredConnectionField = "ConfiguredConnection";

        /// <summary> The DeviceField </summary>
        public const string DeviceField = "Device";

        /// <summary> The IsPresentField </summary>
        public const string IsPresentField = "IsPresent";

        /// <summary> The LegacyConfigurationsField </summary>
        public const string LegacyConfigurationsField = "LegacyConfigurations";

        /// <summary> The MulticastAddressField </summary>
        public const string MulticastAddressField = "MulticastAddress";

        /// <summary> The MulticastPortField </summary>
        public const string MulticastPortField = "MulticastPort";

        /// <summary> The NumberField </summary>
        public const string NumberField = "Number";

        /// <summary> The StreamTypeField </summary>
        public const string StreamTypeField = "StreamType";

        /// <summary> The SupportedBlockSizeField </summary>
        public const string SupportedBlockSizeField = "SupportedBlockSize";

        /// <summary> The SupportedConnectionField </summary>
        public const string SupportedConnectionField = "SupportedConnection";

        /// <summary> The UDPPortField </summary>
        public const string UDPPortField = "UDPPort";
        /// <summary>
        /// Constructor
        /// </summary>
        public StreamEntityFields()
        { }

    }
}
