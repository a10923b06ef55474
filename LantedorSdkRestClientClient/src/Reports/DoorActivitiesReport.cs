/*
 * Declares two access-control reports that differ by the endpoint path they pass to the base
 * class. The door report also carries four lists of GUID filters. BuildQuery adds these to the
 * query after the filters the base class writes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    /// <summary>The access control events of doors. Its result is an <see cref="AccessControlReportResult"/>.</summary>
    public class DoorActivitiesReport : AccessControlReport, IDoorActivitiesReport
    {
        public DoorActivitiesReport() : base("v2/reports/DoorActivities")
        {
        }

        /// <summary>
        /// Get-only lists, so callers fill them with Add and cannot replace them.
        /// </summary>
        public List<Guid> CardholderGroups { get; } = new List<Guid>();
        public List<Guid> Cardholders { get; } = new List<Guid>();
        public List<Guid> Credentials { get; } = new List<Guid>();
        public List<Guid> Doors { get; } = new List<Guid>();

        internal override void BuildQuery(ref StringBuilder query)
        {
            // The base filters are written first, so the shared parameters come before these four.
            base.BuildQuery(ref query);
            // The parameter names come from nameof, so renaming a property changes the query name
            // the server receives. The written order is Doors, Cardholders, CardholderGroups,
            // Credentials, not the declaration order.
            QueryHelper.BuildElemList(ref query, nameof(Doors), Doors);
            QueryHelper.BuildElemList(ref query, nameof(Cardholders), Cardholders);
            QueryHelper.BuildElemList(ref query, nameof(CardholderGroups), CardholderGroups);
            QueryHelper.BuildElemList(ref query, nameof(Credentials), Credentials);
        }
    }

    /// <summary>The access control events of cardholders. Its result is an <see cref="AccessControlReportResult"/>.</summary>
    public class CardholderActivitiesReport : AccessControlReport
    {
        /// <summary>
        /// Adds no filters of its own, so its query holds only what the base class builds.
        /// </summary>
        public CardholderActivitiesReport() : base("v2/reports/CardholderActivities")
        {
        }
    }
}
