/*
 * Sends a list of thumbnail requests in one asynchronous call and gets back a list of results; the
 * cancellation token defaults to null.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of CameraManager its callers use.</summary>
    public interface ICameraManager : IFieldObject
    {
        Task<List<IThumbnailResult>> GenerateThumbnailsAsync(List<IGenerateThumbnail> value, CancellationToken? token = default(CancellationToken?));
    }
}
