/*
 * Sets up a health event query by event types, severities, sources and machine name, and runs it
 * through a client to get a health report result. The three lists have no setter, so callers add
 * to them.
 */
using System.Collections.Generic;
using System;
using System.Threading.Tasks;
using System.Threading;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of HealthEventReport its callers use.</summary>
    public interface IHealthEventReport : IBaseReport
    {
        List<string> HealthEvents { get; }
        string MachineName { get; set; }
        List<string> Severities { get; }
        List<Guid> Sources { get; }
        Task<IHealthReportResult> QueryAsync(ISecurityCenterClient client, CancellationToken? token = default(CancellationToken? ));
    }
}
