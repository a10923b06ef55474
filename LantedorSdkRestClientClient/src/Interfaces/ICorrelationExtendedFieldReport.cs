/*
 * Defines a correlation query that requests extended fields, each naming its source, data type and
 * accepted keys.
 */
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICorrelationExtendedFieldReport : ICorrelationQueryBaseReport
	{
		#region Properties
		List<ICorrelationRoutedExtendedField> Fields { get; }
        #endregion   
	}
}
