/*
 * Narrows incidents by a creation time window with two nullable ends, by categories and guids
 * added to get-only lists, and by text and number fields. QueryAsync runs the report on a client
 * and returns an incident report result.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of IncidentReport its callers use.</summary>
    public interface IIncidentReport : IBaseReport
    {
        int? AlarmInstance { get; set; }
        List<string> Categories { get; }
        DateTime? CreationTimeEnd { get; set; }
        DateTime? CreationTimeStart { get; set; }
        string EventType { get; set; }
        List<Guid> Guids { get; }
        string Notes { get; set; }
        string Title { get; set; }
        int? TopResult { get; set; }
        Task<IIncidentReportResult> QueryAsync(ISecurityCenterClient client, CancellationToken? token = null);
    }
}
