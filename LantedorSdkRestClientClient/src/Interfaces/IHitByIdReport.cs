/*
 * Asks for hits by a nullable hit id and a list of sources, and runs through QueryAsync on a given
 * client with an optional cancellation token.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of HitByIdReport its callers use.</summary>
    public interface IHitByIdReport : IBaseReport
    {
        Guid? HitId { get; set; }
        string RetrieveImagesOptions { get; set; }
        List<Guid> Sources { get; }
        Task<ILprHitReportResult> QueryAsync(ISecurityCenterClient client, CancellationToken? token = null);
    }
}
