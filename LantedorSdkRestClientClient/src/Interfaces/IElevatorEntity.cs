using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The ElevatorEntity entity as its callers see it.</summary>
    public interface IElevatorEntity : IEntity
    {
        Task<ObservableCollection<IEntity>> GetMembersAsync(IQueryFilter query = null);
    }
}
