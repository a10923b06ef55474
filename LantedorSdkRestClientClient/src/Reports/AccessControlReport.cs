/*
 * Adds area, event, custom event and expansion filters to a report whose route a subclass
 * supplies. Its BuildQuery writes the base report's parameters first, then these four in a fixed
 * order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    /// <summary>
    /// A report on access control activity, narrowed to areas, events and custom events.
    /// </summary>
    public abstract class AccessControlReport : BaseReport, IAccessControlReport
    {
        /// <summary>
        /// The route is handed as is to BaseReport.
        /// </summary>
        protected AccessControlReport(string baseQuery)
            : base(baseQuery)
        {
        }

        public List<Guid> Areas { get; } = new List<Guid>();

        public List<int> CustomEvents { get; } = new List<int>();

        public bool? DisableExpansion { get; set; }

        public List<string> Events { get; } = new List<string>();

        internal override void BuildQuery(ref StringBuilder query)
        {
            base.BuildQuery(ref query);
            // Parameter names come from nameof, so renaming a property changes the name the server
            // receives.
            QueryHelper.BuildElemList(ref query, nameof(Areas), Areas);
            QueryHelper.BuildElemList(ref query, nameof(Events), Events);
            QueryHelper.BuildElemList(ref query, nameof(CustomEvents), CustomEvents);
            QueryHelper.BuildNullableElem(ref query, nameof(DisableExpansion), DisableExpansion);
        }
    }
}
