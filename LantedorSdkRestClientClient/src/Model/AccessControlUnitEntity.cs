using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Operations;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// Maps the "Units" entity type to this class and its interface.
    /// </summary>
    [EntityType("Units", typeof(IAccessControlUnitEntity), typeof(AccessControlUnitEntity))]
    public class AccessControlUnitEntity : UnitEntity, IAccessControlUnitEntity
    {
        /// <summary>
        /// Type of extension.
        /// </summary>
        [Field("ExtensionType")]
        public string ExtensionType
        {
            get { return GetField("ExtensionType"); }
            set { SetField(value, "ExtensionType"); }
        }

        /// <summary>
        /// Constructor for the EntityType AccessControlUnit 
        /// </summary>
        public AccessControlUnitEntity() : base("Units")
        {
        }

        /// <summary>
        /// Builds this entity from an existing source entity, as the base class does.
        /// </summary>
        public AccessControlUnitEntity(IEntity source) : base(source)
        {
        }

        /// <summary>
        /// Gets the doors for the access control unit entity.
        /// </summary>
        /// <param name="query">Query filter</param>
        /// <returns>a task</returns>
        public Task<ObservableCollection<IEntity>> GetDoorsAsync(IQueryFilter query = null)
        {
            // Doors and elevators pass true for the third argument and interface modules pass
            // false.
            return this.GetGuidRelationAsync("Doors", "Id", true, query);
        }
        
        /// <summary>
        /// Gets the elevators for the access control unit entity.
        /// </summary>
        /// <param name="query">Query filter</param>
        /// <returns>a task</returns>
        public Task<ObservableCollection<IEntity>> GetElevatorsAsync(IQueryFilter query = null)
        {
            return this.GetGuidRelationAsync("Elevators", "Id", true, query);
        }

        /// <summary>
        /// Gets the interface modules for the access control unit entity.
        /// </summary>
        /// <param name="query">Query filter</param>
        /// <returns>a task</returns>
        [FieldValidFlags(128)]
        public Task<ObservableCollection<IEntity>> GetInterfaceModulesAsync(IQueryFilter query = null)
        {
            return this.GetGuidRelationAsync("InterfaceModules", "Id", false, query);
        }
    }
}
