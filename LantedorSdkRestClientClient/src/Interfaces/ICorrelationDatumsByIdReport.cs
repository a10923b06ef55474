/*
 * Defines a correlation query that asks for specific datums by their keys.
 */
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICorrelationDatumsByIdReport : ICorrelationQueryBaseReport
	{
		#region Properties
		List<IDatumKey> Keys { get; }
        #endregion   
	}
}
