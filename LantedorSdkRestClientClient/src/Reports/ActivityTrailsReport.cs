using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    /// <summary>
    /// Activity trail report; unlike the zone report it derives directly from BaseReport and has
    /// its own endpoint.
    /// </summary>
    public class ActivityTrailsReport : BaseReport, IActivityTrailsReport
    {
        /// <summary>
        /// Filter: Guid of the entity that triggered the activity.
        /// </summary>
        public Guid? Instigator { get; set; }
        /// <summary>
        /// Filter: Activity trails concerning the specified applications.
        /// </summary>
        public List<string> Applications { get; protected set; } = new List<string>();
        /// <summary>
        /// Filter: Activity trails concernings the specified entities.
        /// </summary>
        public List<Guid> ImpactedEntities { get; protected set; } = new List<Guid>();
        /// <summary>
        /// Filter: Activity trails concernings the specified entities.
        /// </summary>
        public List<Guid> ImpactedEntitiesSecondary { get; protected set; } = new List<Guid>();
        /// <summary>
        /// Filter: Maximum number of results to return.
        /// </summary>
        public int? TopResult { get; set; }
        /// <summary>
        /// Filter: Activity trails triggered by the specified entities.
        /// </summary>
        public List<Guid> InitiatorEntities { get; protected set; } = new List<Guid>();

        /// <summary>
        /// Construtor without parameters
        /// </summary>
        public ActivityTrailsReport() : base("v2/reports/ActivityTrails") {
            // Streamed responses are turned off for this report, so results come back in a single
            // response.
            SupportStreamedResponse = false;
        }

        /// <summary>
        /// Sends the query to the SDK Gateway.
        /// </summary>
        /// <param name="client">The client instance.</param>
        /// <param name="token">The cancelation token.</param>
        /// <returns>Returns a IActivityTrailReportResult containing the response</returns>
        public async Task<IActivityTrailReportResult> QueryAsync(ISecurityCenterClient client, CancellationToken? token = null)
        {
            // The concrete ActivityTrailReportResult type is what the client builds from the
            // response; it is returned through its interface.
            var results = await client.QueryAsync<ActivityTrailReportResult>(this, token);
            return results;
        }

        /// <summary>
        /// parse the filters for the specific report class
        /// </summary>
        /// <param name="query">string of parameters</param>
        internal override void BuildQuery(ref StringBuilder query)
        {
            // Each report type should override this method to add specific 
            // filters to the query

            // Adding all Query Parameters related
            // to the base Class (ReportClass)
            base.BuildQuery(ref query);
            
            // Adding Query Parameters related to ActivityTrailsClass
            QueryHelper.BuildElemList<Guid>(ref query, "ImpactedEntities", ImpactedEntities);
            // Each empty list adds nothing, so only filled filters reach the query.
            QueryHelper.BuildElemList<Guid>(ref query, "ImpactedEntitiesSecondary", ImpactedEntitiesSecondary);
            // Nullable filters are written only when they hold a value.
            QueryHelper.BuildNullableElem<Guid>(ref query, "Instigator", Instigator);
            QueryHelper.BuildNullableElem<int>(ref query, "TopResult", TopResult);
            QueryHelper.BuildElemList<Guid>(ref query, "InitiatorEntities", InitiatorEntities);
            QueryHelper.BuildElemList<string>(ref query, "Applications", Applications);
        }


    }
}
