// A stand-in for Plugin.SecureStorage on this machine: the values are kept in a JSON file in
// the program's folder under the user's folder, readable and writable by the user alone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace Plugin.SecureStorage
{
    public static class CrossSecureStorage
    {
        public static SecureStorage Current { get; } = new SecureStorage();
    }

    public class SecureStorage
    {
        readonly object _lock = new object();

        /// <summary>
        /// The values are kept as plain JSON text in this file, unlike Plugin.SecureStorage, which
        /// keeps them in the platform's own protected key store.
        /// </summary>
        static string FilePath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            Assembly.GetEntryAssembly()?.GetName().Name ?? "app",
            "securestorage.json");

        /// <summary>Null when the key holds nothing.</summary>
        public string GetValue(string key)
        {
            lock (_lock)
            {
                return Read().TryGetValue(key, out var value) ? value : null;
            }
        }

        /// <summary>False when the value could not be kept.</summary>
        public bool SetValue(string key, string value)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException(nameof(key));

            lock (_lock)
            {
                try
                {
                    var values = Read();
                    values[key] = value;

                    var path = FilePath;
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    var temporary = path + ".tmp";
                    using (var file = new FileStream(temporary, new FileStreamOptions
                    {
                        Mode = FileMode.Create,
                        Access = FileAccess.Write,
                        UnixCreateMode = OperatingSystem.IsWindows() ? null : UnixFileMode.UserRead | UnixFileMode.UserWrite
                    }))
                    {
                        JsonSerializer.Serialize(file, values);
                    }
                    File.Move(temporary, path, true);
                    return true;
                }
                catch (IOException)
                {
                    return false;
                }
                catch (UnauthorizedAccessException)
                {
                    return false;
                }
            }
        }

        static Dictionary<string, string> Read()
        {
            var path = FilePath;
            return File.Exists(path)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
        }
    }
}
