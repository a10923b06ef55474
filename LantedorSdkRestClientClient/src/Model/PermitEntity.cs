/*
 * Models a permit, a content-file entity with a color and two boolean transfer flags. Its Polygons
 * relation is handled like the one on overtime rules: it is read via GetDataRelationAsync, added
 * with POST and cleared with DELETE via UpdateDataRelation2Async.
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
    [EntityType("Permits", typeof(IPermitEntity), typeof(PermitEntity))]
    public class PermitEntity : ContentFileEntity, IPermitEntity
    {
        public PermitEntity() : base("Permits") { }
        public PermitEntity(IEntity source) : base(source) { }

        [Field("Color")]
        public string Color
        {
            get { return GetField<string>(); }
            set { SetField(value); }
        }

        [Field("DownloadOnlyAtLogon")]
        public bool DownloadOnlyAtLogon
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        [Field("ExpeditiveTransfer")]
        public bool ExpeditiveTransfer
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Remove all Polygons.
        /// </summary>
        /// <returns></returns>
        public async Task<IRestResponse> DeletePolygonsAsync()
        {
            // Whatever the DELETE call returns is discarded, and the reply is always a new OK
            // response. Errors reach the caller only as exceptions from this await.
            await UpdateDataRelation2Async<FieldObject, IFieldObject>("Polygons", "DELETE", true);
            return new RestResponse(HttpStatusCode.OK, false, (string)null);
        }

        /// <summary>
        /// Get Polygons.
        /// </summary>
        /// <returns></returns>
        public Task<IFieldObject> GetPolygonsAsync()
        {
            // Reads the current Polygons relation as one IFieldObject rather than as a list.
            return GetDataRelationAsync<FieldObject, IFieldObject>("Polygons");
        }

        /// <summary>
        /// Add new Polygons.
        /// </summary>
        public Task<IFieldObject> AddPolygonsAsync(IFieldObject value)
        {
            return UpdateDataRelation2Async<FieldObject, IFieldObject>("Polygons", "POST", true, value);
        }
    }
}
