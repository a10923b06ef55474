/*
 * Declares the manager contract for LPR units, adding one enrollment call that sends an
 * IEnrollLprUnit payload and returns the raw IRestResponse.
 */
using Lantedor.Sdk.Rest.Client.Client.Manager;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    [GeneratedInterface(ClassBase = typeof(EntityManager))]
    public interface ILprUnitManager : IEntityManager
    {
        #region Methods 
        Task<IRestResponse> EnrollLprUnitAsync(IEnrollLprUnit value, CancellationToken? token = null);
        #endregion
    }
}
