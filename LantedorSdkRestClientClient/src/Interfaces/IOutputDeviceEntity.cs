#pragma warning disable 1591
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Lantedor.Sdk.Rest.Client.Attributes;
    using Lantedor.Sdk.Rest.Client.Client.Queries;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    /// Supported by: not supported by any role.
    /// </summary>
    public interface IOutputDeviceEntity : IDeviceEntity, IEntity, IRestObject
    {
        /// <summary>
        /// This is the only field here in the FieldValidFlags(1024u) group.
        /// </summary>
        [Field("OutputState")]
        [FieldValidFlags(1024u)]
        string OutputState
        {
            get;
            set;
        }

        /// <summary>
        /// Launches an output wide output behavior
        /// </summary>
        /// <param name="outputBehaviorId">Entity representing the output wide behavior</param>
        /// <param name="token">Cancellation token (Optional).</param>
        Task<IRestResponse> TriggerOutputAsync(Guid outputBehaviorId, CancellationToken? token = default);
    }
}
