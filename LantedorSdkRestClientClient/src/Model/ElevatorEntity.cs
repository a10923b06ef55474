using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// Represents an Elevator.
    /// </summary>
    [EntityType("Elevators", typeof(IElevatorEntity), typeof(ElevatorEntity))]
    public class ElevatorEntity: Entity, IElevatorEntity
    {
        /// <summary>
        /// Defines the unique id of the reader the elevator is using.
        /// </summary>
        [Field("CabinReader")]
        public Guid CabinReader
        {
            // Read-only here: there is no setter, so the cabin reader cannot be changed through
            // this object.
            get { return  GetField<Guid>() ; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ElevatorEntity"/> class.
        /// </summary>
        public ElevatorEntity() : base("Elevators")
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ElevatorEntity"/> class.
        /// </summary>
        /// <param name="source">The source.</param>
        public ElevatorEntity(IEntity source) : base(source)
        { }
        
        /// <summary>
        /// Gets the floors in this entity.
        /// </summary>
        /// <param name="query">The query filter to use to filter the relations.</param>
        /// <returns></returns>
        public Task<ObservableCollection<IEntity>> GetFloorsAsync(IQueryFilter query = null)
        {
            // Floors are Guid references resolved into full entities; passing a query filter
            // limits which floors are returned.
            return GetGuidRelationAsync("Floors", "Id", true, query);
        }
        
        /// <summary>
        /// Members are returned the same way as floors, as resolved entities optionally narrowed by
        /// the query filter.
        /// </summary>
        public Task<ObservableCollection<IEntity>> GetMembersAsync(IQueryFilter query = null)
        {
            return GetGuidRelationAsync("Members", "Id", true, query);
        }
    }
}
