/*
 * Defines a correlation query on a single optional data type. It is filtered by extra search
 * parameters, an optional radius around a center point and an optional time window around a
 * reference time.
 */
using System;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICorrelationDataSourceReport : ICorrelationQueryBaseReport
	{
		#region Properties
		List<ICorrelationSearchParameter> AdditionalParameters { get; }
        ICoordinate CenterPoint { get; set; }
        Guid? DataType { get; set; }
        double? Radius { get; set; }
        DateTime? ReferenceTimeUtc { get; set; }
        TimeSpan? TimeWindow { get; set; }
        #endregion   
	}
}
