/*
 * A report result that exposes its reads as a get-only List<IRead>; the reference is fixed, but
 * list items can still be added or removed.
 */
using Lantedor.Sdk.Rest.Client.Client.Reports;
using System.Collections.Generic;
using Lantedor.Sdk.Rest.Client.Attributes;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    [GeneratedInterface(ClassBase = typeof(ReportResult))]
    public interface ILprReadReportResult : IReportResult
    {
        #region Properties 
        List<IRead> Reads { get; }
        #endregion
    }
}
