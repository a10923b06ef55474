/*
 * A report result whose rows are datum results, held in a get-only list that callers can change
 * but not replace.
 */
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICorrelatedDatumReportResult : IReportResult
    {
        #region Properties
        List<IDatumResult> DatumResults { get; }
        #endregion
    }
}
