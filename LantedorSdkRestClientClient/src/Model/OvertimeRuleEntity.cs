/*
 * Models an overtime rule with five editable fields and two related collections, Polygons and
 * Violations. Each collection has a get, add and delete-all trio. Gets go through
 * GetDataRelationAsync, while adds and deletes go through UpdateDataRelation2Async with POST or
 * DELETE on the same relation name.
 */
using System.Net;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    [EntityType("OvertimeRules", typeof(IOvertimeRuleEntity), typeof(OvertimeRuleEntity))]
    public class OvertimeRuleEntity : Entity, IOvertimeRuleEntity
    {
        public OvertimeRuleEntity() : base("OvertimeRules") { }
        public OvertimeRuleEntity(IEntity source) : base(source) { }

        [Field("CarPosition")]
        public string CarPosition
        {
            get { return GetField<string>(); }
            set { SetField(value); }
        }

        [Field("Color")]
        public string Color
        {
            get { return GetField<string>(); }
            set { SetField(value); }
        }

        [Field("EnforcementType")]
        public string EnforcementType
        {
            get { return GetField<string>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// NumberOfDays is stored as an int field, and no range is checked here.
        /// </summary>
        [Field("NumberOfDays")]
        public int NumberOfDays
        {
            get { return GetField<int>(); }
            set { SetField(value); }
        }

        [Field("OvertimeType")]
        public string OvertimeType
        {
            get { return GetField<string>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Remove all Polygons.
        /// </summary>
        /// <returns></returns>
        public async Task<IRestResponse> DeletePolygonsAsync()
        {
            // The result of the DELETE call is awaited and discarded, and the method then returns
            // a locally built OK response. A caller therefore learns of a failed delete only
            // through an exception propagating from this await.
            await UpdateDataRelation2Async<FieldObject, IFieldObject>("Polygons", "DELETE", true);
            return new RestResponse(HttpStatusCode.OK, false, (string)null);
        }

        /// <summary>
        /// Get Polygons.
        /// </summary>
        /// <returns></returns>
        public Task<IFieldObject> GetPolygonsAsync()
        {
            return GetDataRelationAsync<FieldObject, IFieldObject>("Polygons");
        }

        /// <summary>
        /// Add new Polygons.
        /// </summary>
        public Task<IFieldObject> AddPolygonsAsync(IFieldObject value)
        {
            // The new value is posted to the Polygons relation, and the method returns whatever
            // the update call yields as an IFieldObject.
            return UpdateDataRelation2Async<FieldObject, IFieldObject>("Polygons", "POST", true, value);
        }

        /// <summary>
        /// Remove all Overtimes.
        /// </summary>
        /// <returns></returns>
        public async Task<IRestResponse> DeleteOvertimesAsync()
        {
            // The public name says Overtimes, but the relation key sent is "Violations". The get
            // and add methods below use the same key, so all three must change together.
            await UpdateDataRelation2Async<FieldObject, IFieldObject>("Violations", "DELETE", true);
            return new RestResponse(HttpStatusCode.OK, false, (string)null);
        }

        /// <summary>
        /// Get Overtimes.
        /// </summary>
        /// <returns></returns>
        public Task<IFieldObject> GetOvertimesAsync()
        {
            return GetDataRelationAsync<FieldObject, IFieldObject>("Violations");
        }

        /// <summary>
        /// Add new Overtimes.
        /// </summary>
        public Task<IFieldObject> AddOvertimesAsync(IFieldObject value)
        {
            return UpdateDataRelation2Async<FieldObject, IFieldObject>("Violations", "POST", true, value);
        }
    }
}
