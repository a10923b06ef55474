using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Mobile.Windows.Controls.Services
{
    /// <summary>
    /// Provide an interface over different methods to obtain images
    /// </summary>
    public interface IThumbnailManager
    {
        /// <summary>
        /// Return the list of nonEmpty Thumbnail response received.
        /// </summary>
        event EventHandler<List<ThumbnailResponse>> ThumbnailsReceived;

        /// <summary>
        /// Fetch thumbnails for multiple location, depending on the implementation, the results arrive in different way.
        /// </summary>
        /// <param name="requests"></param>
        /// <param name="token"></param>
        /// <returns>A list of the results. Can include empty results.</returns>
        Task<List<ThumbnailResponse>> FetchThumbnailsAsync(List<ThumbnailRequest> requests, CancellationToken? token = null);
        /// <summary>
        /// Fetch thumbnail for one location.
        /// </summary>
        /// <param name="request">time passed is utc</param>
        /// <param name="token"></param>
        /// <returns>byte[] of the image, null if error.</returns>
        Task<byte[]> FetchThumbnailAsync(ThumbnailRequest request, CancellationToken? token = null);
    }
}
