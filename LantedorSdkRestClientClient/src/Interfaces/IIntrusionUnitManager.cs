/*
 * Declares the manager contract for intrusion units on top of IEntityManager, adding one
 * enrollment call that sends an IEnrollIntrusionUnit payload and returns the raw IRestResponse.
 */
using Lantedor.Sdk.Rest.Client.Client.Manager;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    [GeneratedInterface(ClassBase = typeof(EntityManager))]
    public interface IIntrusionUnitManager : IEntityManager
    {
        #region Methods 
        Task<IRestResponse> EnrollIntrusionUnitAsync(IEnrollIntrusionUnit value, CancellationToken? token = null);
        #endregion
    }
}
