namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;
    using Lantedor.Sdk.Rest.Client.Attributes;

    /// <summary>
    /// An abstraction of a web client role.
    /// </summary>
    public interface IWebClientRoleEntity : IPluginRoleEntity
    {
        /// <summary>
        /// Gets or sets the export folder.
        /// </summary>
        [Field("ExportFolder")]
        string ExportFolder { get; set; }

        /// <summary>
        /// Gets or sets the HTTP Port.
        /// </summary>
        [Field("HttpPort")]
        int HttpPort { get; set; }

        /// <summary>
        /// Gets or sets the HTTPS Port.
        /// </summary>
        [Field("HttpsPort")]
        int HttpsPort { get; set; }

        /// <summary>
        /// Gets or sets whether the client should use the default web server port.
        /// </summary>
        [Field("UseDefaultWebServerPort")]
        bool UseDefaultWebServerPort { get; set; }

        /// <summary>
        /// Gets or sets whether the user session should be infinite.
        /// </summary>
        [Field("UseInfiniteSessions")]
        bool UseInfiniteSessions { get; set; }

        /// <summary>
        /// Gets or sets the web client web address.
        /// </summary>
        [Field("WebAddress")]
        string WebAddress { get; set; }

        /// <summary>
        /// Retrieves the settings of the Web Client Role.
        /// </summary>
        /// <returns>The collection of settings associated to the Web Client Role.</returns>
        Task<ObservableCollection<ISetting>> GetSettingsAsync();
    }
}
