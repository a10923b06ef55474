#pragma warning disable 1591
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System.Threading;
    using System.Threading.Tasks;
    using System.Collections.ObjectModel;
    using Lantedor.Sdk.Rest.Client.Attributes;
    using Lantedor.Sdk.Rest.Client.Client.Queries;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    /// Supported by: not supported by any role.
    /// </summary>
    public interface IPluginRoleEntity : IRoleEntity, IEntity, IRestObject
    {
        /// <summary>
        /// Gets the database configuration name.
        /// </summary>
        /// <returns>Database configuration name.</returns>
        [FieldValidFlags(2u)]
        Task<IDatabaseConnectionInfo> GetDatabaseConfigurationAsync();

        /// <summary>
        /// Display reset database config
        /// </summary>
        /// <param name="value">the reset config</param>
        /// <param name="token">Cancellation token (Optional).</param>
        Task<IRestResponse> SetDatabaseScriptsAsync(IDatabaseScript value, CancellationToken? token = default);

        /// <summary>
        /// Frees a given License Item Slot
        /// </summary>
        /// <param name="groupId">The license item identifier</param>
        /// <param name="slotId">The slot identifier</param>
        /// <param name="token">Cancellation token (Optional).</param>
        Task<IRestResponse> FreeSlotAsync(string groupId, string slotId, CancellationToken? token = default);

        /// <summary>
        /// Modify the license count and tag for a specific license item
        /// </summary>
        /// <param name="item">license item id</param>
        /// <param name="count">the new license count</param>
        /// <param name="tag">the new tag</param>
        /// <param name="token">Cancellation token (Optional).</param>
        Task<IRestResponse> ModifyLicenseItemAsync(string item, int count, string tag, CancellationToken? token = default);

        /// <summary>
        /// Get the plugin role config of the plugin.
        /// </summary>
        Task<IPluginRoleConfig> GetPluginRoleConfigAsync();

        /// <summary>
        /// Reserve the next available slot for a given License Item
        /// </summary>
        /// <param name="maxCountAllowed">Maximum amount of slots to reserve.</param>
        /// <param name="groupId">The license item Identifier</param>
        /// <param name="slotId">The slot identifier</param>
        /// <param name="token">Cancellation token (Optional).</param>
        Task<IRestResponse> ReserveSlotAsync(int maxCountAllowed, string groupId, string slotId, CancellationToken? token = default);

        /// <summary>
        /// Gets the agents assosiated with this role.
        /// </summary>
        Task<ObservableCollection<IRoleAgentApplication>> GetRoleAgentApplicationsAsync();

        /// <summary>
        /// Gets the next free slot for a given license item
        /// </summary>
        /// <param name="id">The license item identifier</param>
        Task<ISlotInfo> GetFreeSlotAsync(string id);

        /// <summary>
        /// Start the OIDC(OpenID Connect) service.
        /// </summary>
        /// <param name="applicationPath">The path to user's OpenID Connect identity provider application</param>
        /// <param name="port">port for Security Center application</param>
        /// <param name="token">Cancellation token (Optional).</param>
        Task<IRestResponse> StartOpenIdServerAsync(string applicationPath, string authCallbackUri, int port, CancellationToken? token = default);
    }
}
