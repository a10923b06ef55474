/*
 * Models a patroller, a locatable entity with a read-only SoftwareVersion. It lists its units
 * through a Guid relation and requests a "MoveUnit" action with a unit's Id in the request body.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    [EntityType("Patrollers", typeof(IPatrollerEntity), typeof(PatrollerEntity))]
    public class PatrollerEntity : LocatableEntity, IPatrollerEntity
    {
        public PatrollerEntity() : base("Patrollers") { }
        public PatrollerEntity(IEntity source) : base(source) { }


        [Field("SoftwareVersion")]
        public string SoftwareVersion
        {
            get { return GetField<string>(); }
        }


        /// <summary>
        /// GetUnitsAsync
        /// </summary>
        /// <returns></returns>
        public Task<System.Collections.ObjectModel.ObservableCollection<IEntity>> GetUnitsAsync(IQueryFilter query = null)
        {
            // Units are resolved through the "Id" field, and a null query is passed through as is.
            return GetGuidRelationAsync("Units", "Id", true, query);
        }

        public Task<IRestResponse> MoveUnitAsync(Guid id, CancellationToken? token = null)
        {
            Func<IRestResponse, Task<IRestResponse>> callback = (response) =>
            {
                return Task.FromResult(response);
            };

            var body = new FieldObject();

            // Example: for id g, the body is a field object with a single "Id" entry holding g,
            // serialized by ToJson before sending.
            body.SetField("Id", id);

            return ExecuteRequestTransactionAsync("MoveUnit", "POST", body.ToJson(), callback, token);
        }

    }
}
