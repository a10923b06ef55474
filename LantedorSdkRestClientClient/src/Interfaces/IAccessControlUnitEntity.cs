using Lantedor.Sdk.Rest.Client.Attributes;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// IAccessControlUnitEntity
    /// </summary>
    public interface IAccessControlUnitEntity : IUnitEntity, ILocatableEntity, IEntity, IRestObject, Lantedor.Sdk.Rest.Client.Helpers.IFieldObject
    {
        /// <summary>
        /// Gets or sets the type of the extension.
        /// </summary>
        [Field("ExtensionType")]
        string ExtensionType
        {
            // The Field name must stay equal to the property name, because renaming the property
            // does not update the attribute string.
            get;
            set;
        }

        /// <summary>
        /// Gets the doors asynchronous.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns>Task&lt;ObservableCollection&lt;IEntity&gt;&gt;</returns>
        Task<ObservableCollection<IEntity>> GetDoorsAsync(IQueryFilter query = null);

        /// <summary>
        /// Gets the elevators asynchronous.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns>Task&lt;ObservableCollection&lt;IEntity&gt;&gt;</returns>
        Task<ObservableCollection<IEntity>> GetElevatorsAsync(IQueryFilter query = null);

        /// <summary>
        /// Gets the interface modules asynchronous.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns>Task&lt;ObservableCollection&lt;IEntity&gt;&gt;</returns>
        [FieldValidFlags(128)]
        Task<ObservableCollection<IEntity>> GetInterfaceModulesAsync(IQueryFilter query = null);
    }
}
