/*
 * An entity manager that can also fetch the custom entity type descriptors as an observable
 * collection.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICustomEntitiesManager : IEntityManager
    {
        Task<ObservableCollection<ICustomEntityTypeDescriptor>> GetTypeDescriptorsAsync();
    }
}
