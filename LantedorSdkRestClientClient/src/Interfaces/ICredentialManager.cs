/*
 * An entity manager that adds two credential operations; both run asynchronously and take an
 * optional cancellation token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICredentialManager : IEntityManager
    {
        #region Methods

        #region Potential POST Methods
        /// <summary>
        /// Takes raw XML data and returns the decoded credential's format and code.
        /// </summary>
        Task<IDecodedCredential> DecodeUnknownCredentialAsync(string xmlData, CancellationToken? token = null);

        /// <summary>
        /// Takes a Wiegand format Guid, a facility and a card number.
        /// </summary>
        Task<IUndecodedWeigandInfo> GetUndecodedWiegandUniqueWorkflowAsync(Guid format, long facility, long cardNumber,
            CancellationToken? token = null);
        #endregion

        #endregion
    }
}
