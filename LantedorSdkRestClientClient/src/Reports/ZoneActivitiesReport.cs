using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Collections.Generic;
using System.Text;

namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    /// <summary>
    /// Base for reports filtered by zone; concrete reports supply their own URL.
    /// </summary>
    public abstract class ZoneActivitiesReport : AccessControlReport, IZoneActivitiesReport
    {
        /// <summary>
        /// Entities to include in the report.
        /// </summary>
        public List<Guid> Zones { get; protected set; } = new List<Guid>();
        
        /// <summary>
        /// Constructor with the report URL as a parameter
        /// </summary>
        /// <param name="url">Url for the specific report type</param>
        public ZoneActivitiesReport(string url) : base(url) { }

        /// <summary>
        /// parse the filters for the specific report class
        /// </summary>
        /// <param name="query">string of parameters</param>
        internal override void BuildQuery(ref StringBuilder query)
        {
            // Adding all Query Parameters related
            // to the base Class (ReportClass)
            base.BuildQuery(ref query);

            // Adding Query Parameters related to ZoneActivitiesClass
            QueryHelper.BuildElemList<Guid>(ref query, "Zones", Zones);
        }
    }
}
