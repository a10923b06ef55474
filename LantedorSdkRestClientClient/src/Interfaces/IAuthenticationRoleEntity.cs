using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The AuthenticationRoleEntity entity as its callers see it.</summary>
    public interface IAuthenticationRoleEntity : IRoleEntity
    {
        Task<ObservableCollection<IEntity>> GetUsergroupsAsync(IQueryFilter query = null);
    }
}
