/*
 * A report result that exposes its hits as a get-only List<IHit>; the list reference cannot be
 * replaced through this interface, but its items can still be changed.
 */
using Lantedor.Sdk.Rest.Client.Client.Reports;
using System.Collections.Generic;
using Lantedor.Sdk.Rest.Client.Attributes;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    [GeneratedInterface(ClassBase = typeof(ReportResult))]
    public interface ILprHitReportResult : IReportResult
    {
        #region Properties 
        List<IHit> Hits { get; }
        #endregion
    }
}
