/*
 * Thumbnail cache: Init, insert entries, and retrieve bytes by entity id, optional thumbnail id
 * and optional timestamp.
 */
using System;
using System.Threading.Tasks;

namespace Lantedor.Mobile.Interfaces.Services
{
    public interface IThumbnailService
    {
        void Init();
        Task InsertAsync(ThumbnailCacheEntry entry);
        Task<byte[]> RetrieveAsync(Guid entityId, Guid? thumbnailId, DateTime? timestamp = null);
    }
}
