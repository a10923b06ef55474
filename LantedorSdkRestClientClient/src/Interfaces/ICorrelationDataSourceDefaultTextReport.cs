/*
 * Defines a correlation query on one optional data type that searches by default text, within an
 * optional radius around a center point and a time window around a reference time.
 */
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICorrelationDataSourceDefaultTextReport : ICorrelationQueryBaseReport
	{
		#region Properties
		ICoordinate CenterPoint { get; set; }
        Guid? DataType { get; set; }
        string DefaultText { get; set; }
        double? Radius { get; set; }
        DateTime? ReferenceTimeUtc { get; set; }
        TimeSpan? TimeWindow { get; set; }
        #endregion   
	}
}
