/*
 * A report result listing macro instances as a get-only List<IMacroInstance>, so only the
 * reference is fixed, not its contents.
 */
using Lantedor.Sdk.Rest.Client.Client.Reports;
using System.Collections.Generic;
using Lantedor.Sdk.Rest.Client.Attributes;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    [GeneratedInterface(ClassBase = typeof(ReportResult))]
    public interface IMacroReportResult : IReportResult
    {
        #region Properties 
        List<IMacroInstance> MacroInstances { get; }
        #endregion
    }
}
