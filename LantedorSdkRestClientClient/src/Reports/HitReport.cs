using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    /// <summary>
    /// LPR Report that provide detailed hit events.
    /// </summary>
    public class HitReport : BaseReport, IHitReport
    {
        /// <summary>
        /// Hit rule entity identifiers.
        /// </summary>
        public List<Guid> HitRules { get; protected set; } = new List<Guid>();

        /// <summary>
        /// Filter on hit types.
        /// </summary>
        public List<string> HitTypes { get; protected set; } = new List<string>();

        /// <summary>
        /// Hit user action.
        /// </summary>
        public List<string> HitUserActions { get; protected set; } = new List<string>();

        /// <summary>
        /// Filter on license plate fields.
        /// </summary>
        public List<IFieldObject> MetaFields { get; protected set; } = new List<IFieldObject>();

        /// <summary>
        /// Plates to filter on.
        /// </summary>
        public List<string> Plates { get; protected set; } = new List<string>();

        /// <summary>
        /// Read identifier to query.
        /// </summary>
        public List<Guid> ReadIds { get; protected set; } = new List<Guid>();

        /// <summary>
        /// Filter on hit reject reasons.
        /// </summary>
        public List<string> RejectReasons { get; protected set; } = new List<string>();

        /// <summary>
        /// Source of photos, for LPR reports.
        /// </summary>
        public List<Guid> Sources { get; protected set; } = new List<Guid>();

        /// <summary>
        /// Units to filter on (a unit is a camera or a LPR unit).
        /// </summary>
        public List<Guid> Units { get; protected set; } = new List<Guid>();

        /// <summary>
        /// Query Usergroups.
        /// </summary>
        public List<Guid> Usergroups { get; protected set; } = new List<Guid>();

        /// <summary>
        /// Query users.
        /// </summary>
        public List<Guid> Users { get; protected set; } = new List<Guid>();

        /// <summary>
        /// Specify if the reports should return protected hits.
        /// </summary>
        public bool? IsProtected { get; set; }

        /// <summary>
        /// Specify if the reports should return post-matched hits.
        /// </summary>
        public bool? IsPostMatched { get; set; }

        /// <summary>
        /// Specify whether to order the results by ascending timestamp.
        /// If false, the results are ordered by descending timestamp.
        /// </summary>
        public bool? OrderResultByTimestampAscending { get; set; }

        /// <summary>
        /// Specify to enable partial matching for plate search.
        /// </summary>
        public bool? PartialMatchPlates { get; set; }

        /// <summary>
        /// Specify whether to exclude images from the result.
        /// Possible tokens are: ’None’, ’ContextImagesOnly’, ’TagImagesOnly’, ’AllImages’.
        /// </summary>
        public string RetrieveImagesOptions { get; set; }

        /// <summary>
        /// Creates a LPR Hit report.
        /// </summary>
        public HitReport() : base("v2/reports/Hits")
        {
            // Hits can return many rows with images, so this report allows a streamed response,
            // unlike the by-id and incident reports.
            SupportStreamedResponse = true;
        }

        /// <summary>
        /// Executes the request.
        /// </summary>
        /// <returns>Result of the license plate recognition report.</returns>
        public async Task<ILprHitReportResult> QueryAsync(ISecurityCenterClient client, CancellationToken? token = null)
        {
            // Returns the same result type as HitByIdReport, so code that consumes hits works for
            // both reports.
            return await client.QueryAsync<LprHitReportResult>(this, token);
        }

        /// <summary>
        /// Adds the hit filters after the base parameters.
        /// </summary>
        internal override void BuildQuery(ref StringBuilder query)
        {
            base.BuildQuery(ref query);

            QueryHelper.BuildElemList(ref query, "HitRules", HitRules);

            // These flags are nullable so that leaving one unset sends nothing and keeps the
            // server's default instead of forcing false.
            QueryHelper.BuildNullableElem(ref query, "IsProtected", IsProtected);
            QueryHelper.BuildNullableElem(ref query, "IsPostMatched", IsPostMatched);
            QueryHelper.BuildNullableElem(ref query, "OrderResultByTimestampAscending", OrderResultByTimestampAscending);
            // PartialMatchPlates only changes how the Plates values below are matched.
            QueryHelper.BuildNullableElem(ref query, "PartialMatchPlates", PartialMatchPlates);

            QueryHelper.BuildElemList(ref query, "Plates", Plates);
            QueryHelper.BuildElem(ref query, "RetrieveImagesOptions", RetrieveImagesOptions);
            QueryHelper.BuildElemList(ref query, "Units", Units);

            QueryHelper.BuildElemList(ref query, "Sources", Sources);
            QueryHelper.BuildElemList(ref query, "ReadIds", ReadIds);
            QueryHelper.BuildElemList(ref query, "Users", Users);
            QueryHelper.BuildElemList(ref query, "Usergroups", Usergroups);
            QueryHelper.BuildElemList(ref query, "HitTypes", HitTypes);
            QueryHelper.BuildElemList(ref query, "HitUserActions", HitUserActions);
            QueryHelper.BuildElemList(ref query, "RejectReasons", RejectReasons);
            // MetaFields holds field objects rather than plain values, so it goes through its own
            // list builder.
            QueryHelper.BuildFieldObjectList(ref query, "MetaFields", MetaFields);
        }
    }
}
