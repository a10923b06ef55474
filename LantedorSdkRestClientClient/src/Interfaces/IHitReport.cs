/*
 * Filters hits by get-only lists, which callers fill in place, and by nullable switches.
 * QueryAsync runs the report on a client and yields the same result type as the hit-by-id report.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of HitReport its callers use.</summary>
    public interface IHitReport : IBaseReport
    {
        List<Guid> HitRules { get; }
        List<string> HitTypes { get; }
        List<string> Plates { get; }
        List<Guid> ReadIds { get; }
        List<Guid> Sources { get; }
        List<Guid> Units { get; }
        List<Guid> Usergroups { get; }
        List<Guid> Users { get; }
        bool? IsProtected { get; set; }
        bool? OrderResultByTimestampAscending { get; set; }
        bool? PartialMatchPlates { get; set; }
        string RetrieveImagesOptions { get; set; }
        Task<ILprHitReportResult> QueryAsync(ISecurityCenterClient client, CancellationToken? token = null);
    }
}
