/*
 * Sets up a geocoding query with a bounding box, addresses and coordinates, and runs it through
 * the given client. The two lists have no setter, so callers fill them.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of GeocodeReport its callers use.</summary>
    public interface IGeocodeReport : IBaseReport
    {
        ILatLngRectangle BoundingBox { get; set; }
        List<string> Addresses { get; }
        List<ICoordinate> Coordinates { get; }
        Task<IGeocodeReportResult> QueryAsync(ISecurityCenterClient client, CancellationToken? token = default(CancellationToken? ));
    }
}
