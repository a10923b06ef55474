/*
 * Returns camera thumbnails, serving each request from a local thumbnail cache when possible and
 * fetching the rest from the server in transactions. FetchThumbnailsAsync splits requests into
 * cache hits and misses; up to BatchSize misses are fetched inline through GetThumbnails and
 * returned with the hits, while a larger set is handed to ProcessBatch in the background and
 * delivered in groups of ten through ThumbnailsReceived. GenerateThumbnailsAsync queues one
 * operation per request on a single transaction, either generating an image at a time or reading a
 * stored file by ThumbnailId. Fetched images are written back to the cache without awaiting the
 * writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Sdk.Rest.Client.Client;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Helpers;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Services
{
    /// <summary>
    /// A request with an empty ThumbnailId is generated from the camera at Timestamp, or at the
    /// current UTC time when Timestamp is null; any other ThumbnailId is read from the camera's
    /// file cache.
    /// </summary>
    public class ThumbnailRequest
    {
        public Guid CameraId { get; set; }

        public Guid ThumbnailId { get; set; }

        public DateTime? Timestamp { get; set; }

        public ThumbnailRequest(Guid cameraId, Guid thumbnailId)
        {
            CameraId = cameraId;
            ThumbnailId = thumbnailId;
            Timestamp = null;
        }

        /// <summary>
        /// ThumbnailId keeps its default Guid.Empty here, so these requests take the generation
        /// path.
        /// </summary>
        public ThumbnailRequest(Guid cameraId, DateTime timestamp)
        {
            CameraId = cameraId;
            Timestamp = timestamp;
        }
    }

    public class ThumbnailResponse
    {
        public ThumbnailRequest Request { get; set; }

        public byte[] Thumbnail { get; set; }

        /// <summary>
        /// Set only for responses read by ThumbnailId; GetThumbnails then keys the cache entry by
        /// ThumbnailId instead of CameraId.
        /// </summary>
        public bool FromThumbnailId { get; set; }

        public ThumbnailResponse(ThumbnailRequest request, byte[] thumbnail)
        {
            Request = request;
            Thumbnail = thumbnail;
        }
    }

    public sealed class ThumbnailManager : IThumbnailManager
    {
	    private readonly IThumbnailService m_thumbnailService;
        private readonly IWorkspaceSecurityCenterClient m_workspaceSecurityCenterClient;
        
        /// <summary>
        /// Upper bound on requests per transaction, and the miss count above which
        /// FetchThumbnailsAsync switches to background batching.
        /// </summary>
        private const int BatchSize = 10;
		
        public const int ThumbnailWidth = 320;


        public event EventHandler<List<ThumbnailResponse>> ThumbnailsReceived;

        public ThumbnailManager(IThumbnailService thumbnailService, IWorkspaceSecurityCenterClient workspaceSecurityCenterClient)
        {
            m_thumbnailService = thumbnailService;
            m_workspaceSecurityCenterClient = workspaceSecurityCenterClient;
	    }

        /// <summary>
        /// Runs after the caller has already returned, so its results reach subscribers only
        /// through ThumbnailsReceived.
        /// </summary>
        private async Task ProcessBatch(List<ThumbnailRequest> requests, CancellationToken? token = null)
        {
            if (requests.Any())
            {
                // Ceiling division: 23 requests give (23 + 9) / 10 = 3 batches of 10, 10 and 3.
                var batches = (requests.Count + BatchSize - 1) / BatchSize;

                for (var i = 0; i < batches; i++)
                {
                    if (token != null && token.Value.IsCancellationRequested)
                    {
                        return;
                    }

                    var (results, toCache) = await 
						GetThumbnails(requests.Skip(i * BatchSize).Take(BatchSize).ToList(), token);

                    if (results.Any())
                    {
                        ThumbnailsReceived?.Invoke(this, results);
                    }

                    // Cancellation after a batch still delivers that batch's results but skips
                    // caching them and stops further batches.
                    if (token != null && token.Value.IsCancellationRequested)
                    {
                        return;
                    }

                    if (toCache.Any())
                    {
                        foreach (var cacheEntry in toCache)
                        {
                            m_thumbnailService.InsertAsync(cacheEntry).FireAndForget();
                        }
                    }
                }
            }
        }
		
        /// <summary>
        /// Completion callbacks append to the shared result list, which is returned only after
        /// ExecuteAsync completes. A generate request can yield several images, each wrapped in its
        /// own response carrying the same request.
        /// </summary>
        private async Task<List<ThumbnailResponse>> GenerateThumbnailsAsync(SecurityCenterClient client, List<ThumbnailRequest> requests, int width, CancellationToken? token = null)
        {
            var result = new List<ThumbnailResponse>();

            using (Transaction transaction = client.CreateTransaction())
            {
                foreach (ThumbnailRequest item in requests)
                {
                    var cam = client.CreateLocalEntity<CameraEntity>(item.CameraId);
                    // An empty ThumbnailId marks a request for a newly generated image rather than
                    // a stored file.
                    if (item.ThumbnailId == Guid.Empty)
                    {
                        CameraEntity.ThumbnailRequest thumbnailRequest = new CameraEntity.ThumbnailRequest
                        {
                            Time = item.Timestamp ?? DateTime.UtcNow,
                            Width = width
                        };
                        await transaction.QueueAsync(cam.GenerateThumbnailsAsync(thumbnailRequest, token),
                            tn =>
                            {
                                result.AddRange(tn.Select(t => new ThumbnailResponse(item, t.Thumbnail)));
                                return Task.CompletedTask;
                            });
                    }
                    else
                    {
                        await transaction.QueueAsync(cam.GetFilesCacheAsync(item.ThumbnailId), tn =>
                        {
                            var response = new ThumbnailResponse(item, tn.Data)
                            {
                                FromThumbnailId = true
                            };
                            result.Add(response);

                            return Task.CompletedTask;
                        });

                    }
                }


                await transaction.ExecuteAsync(token).ConfigureAwait(false);
            }
            return result;
        }

        /// <summary>
        /// Pairs every response with a cache entry keyed by ThumbnailId for file reads or by
        /// CameraId for generated images, each with the request's Timestamp.
        /// </summary>
        private async Task<(List<ThumbnailResponse>, List<ThumbnailCacheEntry>)> GetThumbnails(List<ThumbnailRequest> requests,
			CancellationToken? token)
        {
            var results = new List<ThumbnailResponse>();
            var toCache = new List<ThumbnailCacheEntry>();
            var thumbnails = await GenerateThumbnailsAsync(m_workspaceSecurityCenterClient as SecurityCenterClient,
                requests, ThumbnailWidth, token);

            if (thumbnails != null && thumbnails.Any())
            {
                foreach (var thumbnailItem in thumbnails)
                {
                    if (thumbnailItem.FromThumbnailId)
                    {
                        results.Add(thumbnailItem);
                        toCache.Add(new ThumbnailCacheEntry(thumbnailItem.Request.ThumbnailId,
                            thumbnailItem.Request.Timestamp, thumbnailItem.Thumbnail));
                    }
                    else
                    {
                        results.Add(thumbnailItem);
                        toCache.Add(new ThumbnailCacheEntry(thumbnailItem.Request.CameraId,
                            thumbnailItem.Request.Timestamp, thumbnailItem.Thumbnail));
                    }
                }
            }

            return (results, toCache);
        }

        /// <summary>
        /// Returns cached hits first, then inline-fetched images. Returns null when any exception
        /// is thrown or when cancellation is seen right after the cache pass; cancellation at other
        /// points returns what was gathered so far.
        /// </summary>
        public async Task<List<ThumbnailResponse>> FetchThumbnailsAsync(List<ThumbnailRequest> requests,
			CancellationToken? token = null)
		{
			try
			{
				var results = new List<ThumbnailResponse>();
				var toQuery = new List<ThumbnailRequest>();

				foreach (var request in requests)
				{
                    if (token != null && token.Value.IsCancellationRequested)
                    {
                        return results;
                    }

					// An empty ThumbnailId is passed as null, so the cache lookup goes by camera
					// and timestamp.
					var cachedThumbnail = await m_thumbnailService.RetrieveAsync(request.CameraId, 
						request.ThumbnailId == Guid.Empty? (Guid?) null: request.ThumbnailId, request.Timestamp);

                    if (cachedThumbnail != null)
                    {
                        results.Add(new ThumbnailResponse(request, cachedThumbnail));
                    }
                    else
                    {
                        toQuery.Add(request);
                    }
                }

                if (token != null && token.Value.IsCancellationRequested)
                {
                    return null;
                }

                if (toQuery.Any())
                {
                    
					// With more than ten misses only cache hits are returned now; the misses
					// arrive later through ThumbnailsReceived, and the background task is not
					// awaited.
					if (toQuery.Count > BatchSize)
					{
						ProcessBatch(toQuery, token).FireAndForget();

						return results;
					}

                    if (token != null && token.Value.IsCancellationRequested)
                    {
                        return results;
                    }

                    var (queryResults, toCache) = await GetThumbnails(toQuery, token);

                    results.AddRange(queryResults);

                    if (token != null && token.Value.IsCancellationRequested)
                    {
                        return results;
                    }

                    if (toCache.Any())
                    {
                        foreach (var cacheEntry in toCache)
                        {
                            if (token != null && token.Value.IsCancellationRequested)
                            {
                                return results;
                            }

                            // Cache writes are not awaited, so the results are returned without
                            // waiting on storage.
                            m_thumbnailService.InsertAsync(cacheEntry).FireAndForget();
                        }
                    }
                }

                return results;
			}
			catch (Exception e)
			{
				Application.Current.Trace("Error", "Failed to fetch thumbnails", e);
			}

			return null;
		}

        /// <summary>
        /// A single request never exceeds BatchSize, so it is always fetched inline; returns the
        /// first image, or null when nothing came back or the fetch failed.
        /// </summary>
        public async Task<byte[]> FetchThumbnailAsync(ThumbnailRequest request, CancellationToken? token = null)
        {
            var response = await FetchThumbnailsAsync(new List<ThumbnailRequest> {request}, token);
            if (response != null && response.Any())
            {
                return response.First().Thumbnail;
            }

            return null;
        }
    }
}
