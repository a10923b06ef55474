using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The AreaAccessPointEntity entity as its callers see it.</summary>
    public interface IAreaAccessPointEntity : IAccessPointEntity
    {
        Guid Area { get; }
        Task<ObservableCollection<IEntity>> GetRulesAsync(IQueryFilter query = null);
    }
}
