/*
 * Describes a correlation query centred on a point, with an optional reference time, radius, time
 * window, default text and data type. Concrete reports extend it and supply their endpoint URL.
 * Query building chains to the base report first, then appends these six values, each under its
 * property name.
 */
using System;
using System.Text;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Reports
{
    public abstract class CorrelationDataSourceDefaultTextReport : CorrelationQueryBaseReport, ICorrelationDataSourceDefaultTextReport
    {
        public ICoordinate CenterPoint { get; set; }

        public DateTime? ReferenceTimeUtc { get; set; }

        public double? Radius { get; set; }

        public TimeSpan? TimeWindow { get; set; }

        public string DefaultText { get; set; }

        public Guid? DataType { get; set; }

        public CorrelationDataSourceDefaultTextReport(string url)
            : base(url)
        {
        }

        internal override void BuildQuery(ref StringBuilder query)
        {
            // Runs first so that the base report's elements come before this class's fields in the
            // query text.
            base.BuildQuery(ref query);

            QueryHelper.BuildFieldObjectElem(ref query, nameof(CenterPoint), CenterPoint);
            QueryHelper.BuildNullableElem(ref query, nameof(ReferenceTimeUtc), ReferenceTimeUtc);
            QueryHelper.BuildNullableElem(ref query, nameof(Radius), Radius);
            QueryHelper.BuildNullableElem(ref query, nameof(TimeWindow), TimeWindow);
            QueryHelper.BuildElem(ref query, nameof(DefaultText), DefaultText);
            QueryHelper.BuildNullableElem(ref query, nameof(DataType), DataType);
        }
    }
}
