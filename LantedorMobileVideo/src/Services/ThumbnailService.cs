/*
 * Caches thumbnails as PNG files in the temp directory and keeps an in-memory index of them for
 * lookup by GUID and time. Init sets the directory and starts a background scan, which deletes
 * files unused for the cleanup timeout and indexes the remaining ones. InsertAsync writes new
 * files and adds them to the index. RetrieveAsync reads a file found through a snapshot of the
 * index.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Helpers;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.Services
{
    /// <summary>
    /// One indexed cache file: the GUID and UTC timestamp parsed from or used to build its name,
    /// plus its full path.
    /// </summary>
    public sealed class ThubmailCacheFile
    {
        public Guid CameraOrThumbnailId { get; set; }
        public DateTime Timestamp { get; set; }
        public string FilePath { get; set; }

        public ThubmailCacheFile(Guid cameraOrThumbnailId, DateTime timestamp, string filepath)
        {
            CameraOrThumbnailId = cameraOrThumbnailId;
            Timestamp = timestamp;
            FilePath = filepath;
        }

        /// <summary>
        /// True when Timestamp lies within the interval before now. With a 7-day interval, a
        /// timestamp 6 days old passes and one 8 days old fails.
        /// </summary>
        public bool IsInInterval(TimeSpan interval)
        {
            DateTime minDate = DateTime.UtcNow - interval;
            return Timestamp >= minDate;
        }
    }

    /// <summary>
    /// Keeps thumbnails as PNG files named "{guid:N}_{UTC ticks in hex}" in the temp directory and
    /// an in-memory index of them. Cleanup, saves and reads take SyncRoot to touch
    /// _allCacheFiles.
    /// </summary>
    public sealed class ThumbnailService : IThumbnailService
    {
        public const int ThumbnailWidth = 320;

        /// <summary>
        /// Null until Init sets it to the temp directory; every file path is built from it.
        /// </summary>
        private string _path;

        /// <summary>
        /// Filled by Cleanup's scan of existing files and by each successful save; readers copy it
        /// under SyncRoot before querying.
        /// </summary>
        private readonly List<ThubmailCacheFile> _allCacheFiles;
        /// <summary>
        /// Used both as the last-access age at which Cleanup deletes a file and as the window for
        /// the newest-thumbnail lookup.
        /// </summary>
        private readonly TimeSpan CleanupTimeout = TimeSpan.FromDays(7);

        private readonly object SyncRoot = new object();

        public ThumbnailService()
        {
            _allCacheFiles = new List<ThubmailCacheFile>();
        }

        public Task InsertAsync(ThumbnailCacheEntry entry)
        {
            // No thumbnail id is passed, so the file is keyed by the entry's EntityId.
            return SaveOnDiskAsync(entry.EntityId, null, entry.Timestamp, entry.Thumbnail);
        }

        public async Task<byte[]> RetrieveAsync(Guid entityId, Guid? thumbnailId, DateTime? timestamp = null)
        {
            Guid cacheId = entityId;
            // A non-empty thumbnail id takes precedence over the entity id, matching the key
            // SaveOnDiskAsync uses.
            if(thumbnailId.HasValue && thumbnailId.Value != Guid.Empty)
            {
                cacheId = thumbnailId.Value;
            }
                        
            byte[] result = await TryLoadFromDiskAsync(cacheId, timestamp);
            
            return result;
        }

        /// <summary>
        /// Must be called after instatiating, but prior to using the service.
        /// </summary>
        public void Init()
        {
            _path = Path.GetTempPath();
            // The scan runs in the background, so files from earlier sessions can only be found
            // after it has indexed them.
            Task.Run(Cleanup).FireAndForget();
        }

        /// <summary>
        /// Removes any file in cache older then the cleanup timeout
        /// </summary>
        private int Cleanup()
        {
            int count = 0;
            DateTime now = DateTime.UtcNow;

            // SyncRoot is held for the whole disk scan, so saves and index snapshots wait until it
            // ends.
            lock (SyncRoot)
            {
                try
                {
                    string thumbnailFileExtension = "*.png";
                    List<string> allFilesInTempDir = Directory.EnumerateFiles(_path, thumbnailFileExtension).ToList();
                    foreach (string fileInTempDir in allFilesInTempDir)
                    {
                        string filename = Path.GetFileNameWithoutExtension(fileInTempDir);

                        // to make sure the file is a valid thumbnail format
                        // thumbnail to guid -> Guid_Ticks(hexa) --- length 32 + _ + 8
                        if (filename.Length < 32)
                        {
                            continue;
                        }

                        string[] fileParts = filename.Split(new[] { '_' });
                        // Only names with exactly one underscore and a GUID first part are treated
                        // as thumbnails; other PNGs in the temp directory are left alone.
                        if (fileParts.Length == 2)
                        {
                            string guidStr = fileParts[0];
                            if (Guid.TryParse(guidStr, out Guid _)) // is thumnail format?
                            {
                                // last time file was used, on disk values
                                DateTime lastAccessTime = File.GetLastAccessTimeUtc(fileInTempDir);
                                DateTime timestamp;

                                // Age is measured from the file's last access time on disk, not
                                // from the timestamp in its name.
                                if ((now - lastAccessTime) >= CleanupTimeout)
                                {
                                    File.Delete(fileInTempDir);
                                    count++;
                                }
                                else
                                {
                                    Guid thumbnailGuid = new Guid(guidStr);
                                    string timestampExtensionHexa = fileParts[1];
                                    // The second name part is parsed as hexadecimal ticks, e.g.
                                    // "FF" gives 255 ticks. A part that is not hex throws, and the
                                    // catch outside the loop ends the scan at that file.
                                    timestamp = new DateTime(Convert.ToInt64(timestampExtensionHexa, 16));

                                    _allCacheFiles.Add(new ThubmailCacheFile(thumbnailGuid, timestamp, fileInTempDir));
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Application.Current.Trace("Failed to cleanup thumbnail service", e);
                }
            }

            if (count > 0)
            {
                Console.WriteLine($"{count} thumbnail cache files were deleted.");
            }

            return count;
        }

        private async Task<byte[]> TryLoadFromDiskAsync(Guid entityId, DateTime? timestamp = null)
        {
            if (entityId == Guid.Empty)
                return null;

            string filePath = "";

            // attempt to find thumbnail file in cache
            List<ThubmailCacheFile> allCacheFiles;
            lock (SyncRoot)
            {
                // The index is copied under the lock so that filtering and file reads run without
                // holding SyncRoot.
                allCacheFiles = _allCacheFiles.ToList();
            }
            if(allCacheFiles.Any())
            {
                List<ThubmailCacheFile> matchingFiles = allCacheFiles.Where(x => x.CameraOrThumbnailId == entityId).ToList();

                if (!matchingFiles.Any())
                {
                    return null;
                }

                // A given timestamp must equal a stored one exactly after conversion to UTC.
                // Without one, the newest file stamped within the last seven days is chosen. In
                // either case no match leaves filePath empty, and null is returned.
                if (timestamp.HasValue)
                {
                    DateTime utcTimestamp = timestamp.Value.ToUniversalTime();
                    ThubmailCacheFile match = matchingFiles.FirstOrDefault(x => x.Timestamp == utcTimestamp);
                    if (match != null)
                        filePath = match.FilePath;
                }
                else
                {
                    // interval for the thumbnail file with the highest timestamp
                    ThubmailCacheFile match = matchingFiles.Where(x => x.IsInInterval(TimeSpan.FromDays(CleanupTimeout.TotalDays))).OrderByDescending(x => x.Timestamp).FirstOrDefault();
                    if (match != null)
                        filePath = match.FilePath;
                }
            }            

            byte[] raw = null;

            if (!string.IsNullOrEmpty(filePath))
            {
                try
                {
                    using (Stream stream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        raw = new byte[stream.Length];
                        // The buffer is sized from the file length, so the whole file is requested
                        // in one read.
                        await stream.ReadAsync(raw, 0, (int) stream.Length);
                    }
                }
                catch (IOException e)
                {
                    Application.Current.Trace("Unable to read file " + filePath, e);
                    // if this happens, the file will be overwritten later in SaveOnDiskAsync if the call is done with forceOverwrite = true
                }
            }

            return raw;
        }

        private async Task SaveOnDiskAsync(Guid entityId, Guid? thumbnailId, DateTime? timestamp, byte[] thumbnail, bool forceOverwrite = false)
        {
            // Null or empty thumbnails are ignored, so no file or index entry is created for them.
            if (thumbnail == null || thumbnail.Length == 0)
                return;

            Guid cacheId = entityId;
            if (thumbnailId.HasValue && thumbnailId.Value != Guid.Empty)
            {
                cacheId = thumbnailId.Value;
            }

            DateTime utcTime = DateTime.MinValue;

            string filename = cacheId.ToString("N"); // N allows xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx to be converted to xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx.
            if (timestamp.HasValue)
            {
                // filename contains guid + timestamp to keep multiple thumbnails for old events
                utcTime = timestamp.Value.ToUniversalTime();

                // Ticks are written in uppercase hex, e.g. 255 ticks give "_FF", which Cleanup
                // parses back in base 16.
                filename += string.Format("_{0:X}", utcTime.Ticks);
            }
            else
            {
                // Without a timestamp, the current UTC time makes each save produce a new file
                // name.
                utcTime = DateTime.UtcNow;

                filename += string.Format("_{0:X}", utcTime.Ticks);
            }

            string filePath = Path.Combine(_path, filename + ".png");
            bool exists = File.Exists(filePath);

            // An existing file is kept unless forceOverwrite is set. If it is kept, no second
            // index entry is added.
            if (!exists | forceOverwrite)
            {
                try
                {
                    // FileMode.Create truncates any existing file, so a forced overwrite replaces
                    // the old contents completely.
                    using (Stream stream = new FileStream(filePath, FileMode.Create))
                    {
                        await stream.WriteAsync(thumbnail, 0, thumbnail.Length);
                    }

                    lock (SyncRoot)
                    {
                        // The index entry is added only after the write succeeded; an IOException
                        // leaves the index unchanged.
                        _allCacheFiles.Add(new ThubmailCacheFile(cacheId, utcTime, filePath));
                    }
                }
                catch (IOException e)
                {
                    Application.Current.Trace("Unable to save file " + filePath, e);
                }
            }
        }
    }
}
