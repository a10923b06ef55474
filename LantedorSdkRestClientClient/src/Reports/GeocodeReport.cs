/*
 * Sends addresses, coordinates and an optional bounding box to the geocode endpoint and returns
 * the parsed GeocodeReportResult. Unlike the correlation reports, it turns streamed replies off.
 */
using System.Collections.Generic;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client;
using Lantedor.Sdk.Rest.Client.Attributes;
using System.Threading.Tasks;
using System.Threading;
using Newtonsoft.Json.Linq;
using System;
using System.Text;
namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    public class GeocodeReport : BaseReport, IGeocodeReport
    {
        /// <summary>
        /// Has no default value, so it is null unless the caller sets a rectangle.
        /// </summary>
        public ILatLngRectangle BoundingBox { get; set; }
        public List<string> Addresses { get; protected set; } = new List<string>();
        public List<ICoordinate> Coordinates { get; protected set; } = new List<ICoordinate>();
        public GeocodeReport() : base("v2/reports/Geocode")
        {
            SupportStreamedResponse = false;
        }
        public async Task<IGeocodeReportResult> QueryAsync(ISecurityCenterClient client, CancellationToken? token = default(CancellationToken? ))
        {
            GeocodeReportResult result = await client.QueryAsync<GeocodeReportResult>(this, token);
            return result;
        }
        /// <summary>
        /// After the base parameters, Coordinates are written as field objects, Addresses as plain
        /// elements, and BoundingBox as a single field object that may be null.
        /// </summary>
        internal override void BuildQuery(ref StringBuilder query)
        {
            base.BuildQuery(ref query);
            QueryHelper.BuildFieldObjectList<ICoordinate>(ref query, nameof(Coordinates), Coordinates);
            QueryHelper.BuildElemList<string>(ref query, nameof(Addresses), Addresses);
            QueryHelper.BuildFieldObjectElem<ILatLngRectangle>(ref query, nameof(BoundingBox), BoundingBox);
        }
    }
}
