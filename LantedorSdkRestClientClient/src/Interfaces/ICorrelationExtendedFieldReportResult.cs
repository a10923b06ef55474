/*
 * A report result whose rows are field results, held in a get-only list.
 */
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICorrelationExtendedFieldReportResult : IReportResult
    {
        #region Properties
        List<IFieldResult> FieldResults { get; }
        #endregion
    }
}
