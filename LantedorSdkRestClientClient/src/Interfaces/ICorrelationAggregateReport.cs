/*
 * Defines a correlation query that aggregates data of the listed data types. It can be narrowed by
 * extra search parameters, by a radius around a center point and by a time window around a
 * reference time. The aggregation type, group and field type are plain strings, and each has
 * custom field or group strings beside it.
 */
using System;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICorrelationAggregateReport : ICorrelationQueryBaseReport
	{
		#region Properties
		List<ICorrelationSearchParameter> AdditionalParameters { get; }
        string AggregationFieldType { get; set; }
        string AggregationGroup { get; set; }
        string AggregationType { get; set; }
        ICoordinate CenterPoint { get; set; }
        string CustomAggregationField { get; set; }
        string CustomAggregationGroup { get; set; }
        List<Guid> DataTypes { get; }
        /// <summary>
        /// Nullable like the other spatial and time filters, so an unset value can be told apart
        /// from zero.
        /// </summary>
        double? Radius { get; set; }
        DateTime? ReferenceTimeUtc { get; set; }
        TimeSpan? TimeWindow { get; set; }
        #endregion   
	}
}
