/*
 * Extends the default text query to several data types, with a cap on results for each data type,
 * keyed by the type's Guid.
 */
using System;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICorrelationDefaultTextReport : ICorrelationDataSourceDefaultTextReport
	{
		#region Properties
		List<Guid> DataTypes { get; }
        Dictionary<Guid, int> MaxResultsPerDataType { get; }
        #endregion   
	}
}
