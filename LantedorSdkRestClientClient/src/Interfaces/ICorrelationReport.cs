/*
 * Widens the single data source query to several data types, adding a nullable default search
 * switch and a cap on results for each data type.
 */
using System;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICorrelationReport : ICorrelationDataSourceReport
	{
		#region Properties
		List<Guid> DataTypes { get; }
        bool? DefaultSearch { get; set; }
        Dictionary<Guid, int> MaxResultsPerDataType { get; }
        #endregion   
	}
}
