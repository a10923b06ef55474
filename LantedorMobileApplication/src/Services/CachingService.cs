/*
 * Stores byte arrays as files in a FileCache folder under the system temp path, each named after
 * its key's Name. Construction creates the folder and starts a background cleanup that deletes old
 * thumbnail files. InsertAsync and TryRetrieveAsync write and read single files. Cleanup holds
 * SyncRoot while deleting; the read and write paths do not take that lock.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Interfaces.Services;

namespace Lantedor.Mobile.Application.Services
{
    sealed class CachingService : ICachingService
    {
        const string CacheFolderName = "FileCache";

        string _path;
        /// <summary>
        /// Files not accessed for at least this long are removed by Cleanup.
        /// </summary>
        readonly TimeSpan CleanupTimeout = TimeSpan.FromDays(7);
        readonly object SyncRoot = new object();


        public CachingService(Interfaces.Services.IWorkspaceSecurityCenterClient scClient)
        {
            Init();
        }

        public Task<bool> InsertAsync(ICacheKey key, byte[] data)
        {
            return SaveOnDiskAsync(key, data);
        }

        public Task<byte[]> TryRetrieveAsync(ICacheKey key)
        {
            return TryLoadFromDiskAsync(key);
        }

        void Init()
        {
            var folder = Path.GetTempPath();
            _path = Path.Combine(folder, CacheFolderName);

            if (!Directory.Exists(_path))
            {
                Directory.CreateDirectory(_path);
            }

            // Runs on the thread pool so construction does not wait for the directory scan; the
            // returned count is discarded.
            Task.Run(() => Cleanup());
        }

        int Cleanup()
        {
            var nbDeleted = 0;
            var utcNow = DateTime.UtcNow;
            var cleanupTimeout = CleanupTimeout;

            lock (SyncRoot)
            {
                var filter = "*.png"; //Cache is only used for thumbnails, which are png
                var files = Directory.EnumerateFiles(_path, filter);
                foreach (var file in files)
                {
                    var filename = Path.GetFileNameWithoutExtension(file);
                    // A Guid without dashes is 32 hex digits, so any name whose first 32
                    // characters parse as one qualifies whatever follows; shorter names are
                    // skipped.
                    if (filename.Length < 32) continue; //Less than a guid, not a cache file

                    var guidFormat = filename.Substring(0, 32);
                    if (Guid.TryParse(guidFormat, out var guid))
                    {
                        // Age is measured from the last access time: a file last accessed eight
                        // days ago gives 8 >= 7 days and is deleted, one accessed six days ago is
                        // kept.
                        var lastWriteTimeUtc = File.GetLastAccessTimeUtc(file);
                        if (utcNow - lastWriteTimeUtc >= cleanupTimeout)
                        {
                            File.Delete(file);
                            nbDeleted++;
                        }
                    }
                }
            }

            if (nbDeleted > 0)
            {
                Console.WriteLine(string.Format("{0} thumbnail cache files were deleted.", nbDeleted));
            }

            return nbDeleted;
        }

        async Task<byte[]> TryLoadFromDiskAsync(ICacheKey key)
        {
            var filename = key?.Name;

            if (string.IsNullOrEmpty(filename))
                return null;

            byte[] data = null;

            // Missing files and IO errors both yield null, so callers cannot tell a miss from a
            // read failure.
            var filePath = Path.Combine(_path, key.Name);
            if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
            {
                try
                {
                    Xamarin.Forms.Application.Current.Trace("Performance", "Reading cache from disk", "Cache location: " + filePath);
                    using (var stream = File.Open(filePath, FileMode.Open, System.IO.FileAccess.Read, FileShare.Read))
                    {
                        data = new byte[stream.Length];
                        // The whole file is read into one buffer sized from the stream's length.
                        await stream.ReadAsync(data, 0, (int)stream.Length);
                    }
                }
                catch (IOException ex)
                {
                    Lantedor.Mobile.Core.ApplicationExtensions.Trace(Xamarin.Forms.Application.Current, "Unable to read file " + filePath, ex);
                }
            }

            return data;
        }

        async Task<bool> SaveOnDiskAsync(ICacheKey key, byte[] data, bool forceOverwrite = false)
        {
            var filename = key?.Name;

            if (string.IsNullOrEmpty(filename))
                return false;

            // A null key or empty name returns false, but null data throws, so callers must check
            // data before inserting.
            if (data == null)
                throw new ArgumentException("Empty data");

            var success = false;
            var filePath = Path.Combine(_path, filename);
            var fileExists = File.Exists(filePath);

            // Existing files are kept unless forceOverwrite is set, which the public InsertAsync
            // never does, so inserting an existing key returns false and leaves the old bytes.
            if (!fileExists | forceOverwrite)
            {
                try
                {
                    Xamarin.Forms.Application.Current.Trace("Performance", "Saving cache to disk", "Cache location: " + filePath);
                    // FileMode.Create truncates any existing file, and FileShare.None blocks other
                    // opens of it until the write finishes.
                    using (var stream = new FileStream(filePath, FileMode.Create, System.IO.FileAccess.Write, FileShare.None))
                    {
                        await stream.WriteAsync(data, 0, data.Length);
                    }
                    success = true;
                }
                catch (IOException ex)
                {
                    Lantedor.Mobile.Core.ApplicationExtensions.Trace(Xamarin.Forms.Application.Current, "Unable to save file " + filePath, ex);
                }
            }

            return success;
        }

    }
}
