using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// IAdfsRoleEntity
    /// </summary>
    public interface IAdfsRoleEntity : IAuthenticationRoleEntity, IRoleEntity, IEntity, IRestObject, Lantedor.Sdk.Rest.Client.Helpers.IFieldObject
    {
        /// <summary>
        /// Gets the trust chains asynchronous.
        /// </summary>
        /// <returns>Task&lt;ObservableCollection&lt;IDomain&gt;&gt;</returns>
        Task<ObservableCollection<IDomain>> GetTrustChainsAsync();
    }
}
