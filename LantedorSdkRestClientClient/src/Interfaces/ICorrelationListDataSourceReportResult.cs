/*
 * A report result whose rows are source results, held in a list that the interface exposes without
 * a setter.
 */
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICorrelationListDataSourceReportResult : IReportResult
    {
        #region Properties
        List<ISourceResult> SourceResults { get; }
        #endregion
    }
}
