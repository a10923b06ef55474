namespace Lantedor.Sdk.Rest.Client.Role
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Config;
    using Lantedor.Sdk.Rest.Client.Client;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Interface for the Rest Service plugins.
    /// </summary>
    /// <typeparam name="U">Type of the configuration object that is specific to the plugin.</typeparam>
    public interface IServicePlugin<U> where U : RestRoleConfigToolData, new()
    {
        /// <summary>
        /// Gets the plugin name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the plugin identifier.
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Gets a value indicating whether this plugin started with no error.
        /// </summary>
        bool Ready { get; }

        /// <summary>
        /// Gets a value indicating whether this plugin is enabled.
        /// </summary>
        bool Enabled { get; }

        /// <summary>
        /// Gets the list of features that this plugin implements.
        /// </summary>
        List<Guid> FeatureIds { get; }

        /// <summary>
        /// Gets a value indicating whether the plugin should requires a restart of the directory for some modifications done to it to be taken into account.
        /// </summary>
        bool IsRequired { get; }

        /// <summary>
        /// Initializes the plugin.
        /// </summary>
        /// <param name="service">An interface to the REST directory service.</param>
        Task InitializeAsync(IService<U> service);

        /// <summary>
        /// Disposes the plugin.
        /// </summary>
        Task DisposeAsync();

        /// <summary>
        /// Starts the plugin.
        /// </summary>
        Task StartAsync();

        /// <summary>
        /// Stops the plugin.
        /// </summary>
        Task StopAsync();

        /// <summary>
        /// Checks the health of the plugin.
        /// </summary>
        Task CheckStatusAsync();

        /// <summary>
        /// Gets the plugins state/status.
        /// </summary>
        /// <returns>Status containing all relevant information about this plugins execution.</returns>
        Task<JObject> FillStatusAsync();

        /// <summary>
        /// Gets information about how the plugin should reach back into the service for `ExternalUserDataEndpoint` features where the user id received in the reverse proxy is the user guid and not the display name.
        /// </summary>
        /// <returns>Required properties for the reverse proxy.</returns>
        Task<RouteInfo> GetReverseProxyConfigAsync();

        /// <summary>
        /// Fills the buffer transaction with the plugin's configuration.
        /// </summary>
        /// <param name="transaction">Buffered configuration for the current plugin.</param>
        Task FillBufferedUpdateAsync(Transaction transaction);

        /// <summary>
        /// Updates the plugin's configuration.
        /// </summary>
        /// <param name="config">The plugin's configuration.</param>
        /// <param name="feature">A description of the features served by the plugin.</param>
        Task UpdateConfigurationAsync(U config, Feature feature);
    }
}
