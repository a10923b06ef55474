namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System.Collections.ObjectModel;
    using System.Threading;
    using System.Threading.Tasks;
    using Lantedor.Sdk.Rest.Client.Attributes;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    /// An abstraction of a video unit.
    /// </summary>
    public interface IVideoUnitEntity : IUnitEntity
    {
        /// <summary>
        /// Gets or sets the unit's authentication scheme at the hardware level.
        /// </summary>
        [Field("AuthenticationScheme")]
        [FieldValidFlags(2u)]
        int AuthenticationScheme { get; set; }

        /// <summary>
        /// Gets or sets the credentials used for secured communications.
        /// </summary>
        [Field("CertificateValidationInfo")]
        [FieldValidFlags(2u)]
        string CertificateValidationInfo { get; set; }

        /// <summary>
        /// Gets or sets the unit's command port.
        /// </summary>
        [Field("CommandPort")]
        [FieldValidFlags(2u)]
        int CommandPort { get; set; }

        /// <summary>
        /// Gets or sets the IPv4/IPv6 address of the unit's video server.
        /// </summary>
        [Field("ConnectionAddress")]
        [FieldValidFlags(2u)]
        string ConnectionAddress { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the unit gets its IP config through DHCP protocol.
        /// </summary>
        [Field("Dhcp")]
        [FieldValidFlags(2u)]
        bool Dhcp { get; set; }

        /// <summary>
        /// Gets or sets the unit's discovery port.
        /// </summary>
        [Field("DiscoveryPort")]
        [FieldValidFlags(2u)]
        int DiscoveryPort { get; set; }

        /// <summary>
        /// Gets or sets the unit's firmware port.
        /// </summary>
        [Field("FirmwareUpgradePort")]
        [FieldValidFlags(2u)]
        int FirmwareUpgradePort { get; set; }

        /// <summary>
        /// Gets or sets the camera(s) added during enrollment.
        /// </summary>
        [Field("FirstAddFeatureSet")]
        [FieldValidFlags(2u)]
        string FirstAddFeatureSet { get; set; }

        /// <summary>
        /// Gets or sets the unit's gateway.
        /// </summary>
        [Field("Gateway")]
        [FieldValidFlags(2u)]
        string Gateway { get; set; }

        /// <summary>
        /// Gets or sets the unit's hardware version (as reported by the unit).
        /// </summary>
        [Field("HardwareVersion")]
        [FieldValidFlags(2u)]
        string HardwareVersion { get; set; }

        /// <summary>
        /// Gets or sets the unit's host name.
        /// </summary>
        [Field("HostName")]
        [FieldValidFlags(2u)]
        string HostName { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is fixed hardware.
        /// </summary>
        /// <remarks>
        /// Read only.
        /// </remarks>
        [Field("IsRestrictedUnit")]
        [FieldValidFlags(2u)]
        bool IsRestrictedUnit { get; }

        /// <summary>
        /// Gets the datetime for the last password that was defined.
        /// </summary>
        [Field("LastPasswordChange")]
        [FieldValidFlags(2u)]
        System.DateTime LastPasswordChange { get; }

        /// <summary>
        /// Gets or sets the unit's legacy configurations.
        /// </summary>
        [Field("LegacyConfigurations")]
        [FieldValidFlags(2u)]
        string LegacyConfigurations { get; set; }

        /// <summary>
        /// Gets the password strength status for the unit's configured password environment.
        /// </summary>
        [Field("PasswordStrength")]
        [FieldValidFlags(2u)]
        string PasswordStrength { get; }

        /// <summary>
        /// Gets or sets the unit's prefix length.
        /// </summary>
        [Field("PrefixLength")]
        [FieldValidFlags(2u)]
        int PrefixLength { get; set; }

        /// <summary>
        /// Gets or sets the identifier of the video proxy service interfacing to this video unit.
        /// </summary>
        [Field("ProxyIdentifier")]
        [FieldValidFlags(2u)]
        string ProxyIdentifier { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the unit uses SSL for its communications.
        /// </summary>
        [Field("SecureConnection")]
        [FieldValidFlags(2u)]
        bool SecureConnection { get; set; }

        /// <summary>
        /// Gets or sets the unit's subnet mask.
        /// </summary>
        [Field("SubnetMask")]
        [FieldValidFlags(2u)]
        string SubnetMask { get; set; }

        /// <summary>
        /// Gets a value indicating whether the unit supports audio communications.
        /// </summary>
        [Field("SupportsAudio")]
        [FieldValidFlags(2u)]
        bool SupportsAudio { get; }

        /// <summary>
        /// Gets a value indicating whether the unit supports editing its commands port.
        /// </summary>
        [Field("SupportsChangeCommandPort")]
        [FieldValidFlags(2u)]
        bool SupportsChangeCommandPort { get; }

        /// <summary>
        /// Gets a value indicating whether the unit supports changing the discovery port.
        /// </summary>
        [Field("SupportsChangeDiscoveryPort")]
        [FieldValidFlags(2u)]
        bool SupportsChangeDiscoveryPort { get; }

        /// <summary>
        /// Gets a value indicating whether the unit supports editing its ip settings.
        /// </summary>
        [Field("SupportsChangeIP")]
        [FieldValidFlags(2u)]
        bool SupportsChangeIP { get; }

        /// <summary>
        /// Gets a value indicating whether the unit supports firmware upgrades.
        /// </summary>
        [Field("SupportsFirmwareUpgrade")]
        [FieldValidFlags(2u)]
        bool SupportsFirmwareUpgrade { get; }

        /// <summary>
        /// Gets a value indicating whether the unit supports identification.
        /// </summary>
        [Field("SupportsIdentify")]
        [FieldValidFlags(2u)]
        bool SupportsIdentify { get; }

        /// <summary>
        /// Gets a value indicating whether the unit supports rebooting.
        /// </summary>
        [Field("SupportsReboot")]
        [FieldValidFlags(2u)]
        bool SupportsReboot { get; }

        /// <summary>
        /// Gets a value indicating whether the unit supports secured communications.
        /// </summary>
        [Field("SupportsSSL")]
        [FieldValidFlags(2u)]
        bool SupportsSSL { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the unit uses the default username and password.
        /// </summary>
        [Field("UseDefaultCredentials")]
        [FieldValidFlags(2u)]
        bool UseDefaultCredentials { get; set; }

        /// <summary>
        /// Gets or sets the unit's web page.
        /// </summary>
        [Field("WebPage")]
        [FieldValidFlags(2u)]
        string WebPage { get; set; }

        /// <summary>
        /// Retrieves the cameras of the video unit.
        /// </summary>
        /// <param name="query">The query to add to the returned list.</param>
        /// <returns>The collection of all cameras attached to the video unit.</returns>
        Task<ObservableCollection<IEntity>> GetCamerasAsync(IQueryFilter query = null);

        /// <summary>
        /// Identifies the unit by making its buzzer go off for a few seconds.
        /// </summary>
        /// <param name="token">The cancellation token if the action must be cancelled.</param>
        Task<IRestResponse> IdentifyAsync(CancellationToken? token = null);

        /// <summary>
        /// Pings the unit to determine its reachability status.
        /// </summary>
        /// <param name="token">The cancellation token if the action must be cancelled.</param>
        /// <returns>An object containing the ping result data.</returns>
        Task<IPingResult> PingAsync(CancellationToken? token = null);

        /// <summary>
        /// Makes the video unit reconnect.
        /// </summary>
        /// <param name="token">The cancellation token if the action must be cancelled.</param>
        Task<IRestResponse> ReconnectAsync(CancellationToken? token = null);

        /// <summary>
        /// Gets the hardware-specific configuration of a video unit.
        /// </summary>
        /// <returns>The hardware-specific configuration of a video unit.</returns>
        Task<IFieldObject> GetSpecificConfigAsync();
    }
}
