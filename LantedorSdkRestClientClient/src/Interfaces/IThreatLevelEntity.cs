using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// Represent a threat level
    /// </summary>
    public interface IThreatLevelEntity : IEntity
    {
        /// <summary>
        /// Threat level; Color is a string and Level an integer, both under flag mask 0x00000002.
        /// </summary>
        [Field("Color")]
        [FieldValidFlags(0x00000002)]
        string Color { get; set; }

        /// <summary>
        /// Level is a plain integer with no range enforced here.
        /// </summary>
        [Field("Level")]
        [FieldValidFlags(0x00000002)]
        int Level { get; set; }

        /// <summary>
        /// Activates a Threat Level entity.
        /// When setting recursive to true, the activation will also be propagated to the clients already connected to the server.
        /// </summary>
        /// <param name="target">Activating entity guid</param>
        /// <param name="recursive">If the activation should be recursive or not</param>
        /// <param name="token">Cancellation token.</param>
        Task<IRestResponse> ActivateAsync(Guid target, bool recursive, CancellationToken? token = null);

        /// <summary>
        /// Deactivates a Threat Level entity. 
        /// When setting recursive to true, the activation will also be propagated to the clients already connected to the server.
        /// </summary>
        /// <param name="target">Activating entity guid</param>
        /// <param name="recursive">If the activation should be recursive or not</param>
        /// <param name="token">Cancellation token.</param>
        /// <returns></returns>
        Task<IRestResponse> DeactivateAsync(Guid target, bool recursive, CancellationToken? token = null);
    }
}
