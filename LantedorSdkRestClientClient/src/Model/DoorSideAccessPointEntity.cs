/*
 * Adds a rule lookup and a shunt command to the door-side access point, on top of what
 * DoorAccessPointEntity provides.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    public class DoorSideAccessPointEntity: DoorAccessPointEntity, IDoorSideAccessPointEntity
    {
        public DoorSideAccessPointEntity() : base() { }
        public DoorSideAccessPointEntity(IEntity source) : base(source) { }

        public Task<ObservableCollection<IEntity>> GetRulesAsync(IQueryFilter query = null)
        {
            // Unlike the door relations, this lookup passes false as the third argument.
            return GetGuidRelationAsync("Rules", "Id", false, query);
        }

        public Task<IRestResponse> SetDeviceStateAsync(bool shunt, System.Threading.CancellationToken? token = null)
        {
            // Wraps the flag in a FieldObject so the POST body is JSON with a single Shunt field;
            // the callback returns the response unchanged.
            var fields = new FieldObject();
            fields.SetField("Shunt", shunt);
            return ExecuteRequestTransactionAsync("SetDeviceState", "POST", fields.ToJson(), response => Task.FromResult(response), token);
        }

    }
}
