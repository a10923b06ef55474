using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The DoorSideAccessPointEntity entity as its callers see it.</summary>
    public interface IDoorSideAccessPointEntity : IDoorAccessPointEntity
    {
        Task<ObservableCollection<IEntity>> GetRulesAsync(IQueryFilter query = null);
    }
}
