// A stand-in for Xamarin.Essentials' Preferences on this machine: the values are kept in a
// JSON file in the program's folder under the user's folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static readonly object s_lock = new object();
        static Dictionary<string, string> s_values;

        static string FilePath => Path.Combine(FileSystem.AppDataDirectory, "preferences.json");

        public static string Get(string key, string defaultValue) => Read(key, defaultValue, s => s);

        public static bool Get(string key, bool defaultValue) => Read(key, defaultValue, bool.Parse);

        public static int Get(string key, int defaultValue) => Read(key, defaultValue, s => int.Parse(s, CultureInfo.InvariantCulture));

        public static double Get(string key, double defaultValue) => Read(key, defaultValue, s => double.Parse(s, CultureInfo.InvariantCulture));

        public static DateTime Get(string key, DateTime defaultValue) =>
            Read(key, defaultValue, s => DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind));

        public static void Set(string key, string value) => Write(key, value);

        public static void Set(string key, bool value) => Write(key, value.ToString(CultureInfo.InvariantCulture));

        public static void Set(string key, int value) => Write(key, value.ToString(CultureInfo.InvariantCulture));

        public static void Set(string key, double value) => Write(key, value.ToString("R", CultureInfo.InvariantCulture));

        /// <summary>
        /// A DateTime is kept here as its round-trip text, where the library keeps the 64-bit
        /// number from DateTime.ToBinary; both give back the same Kind.
        /// </summary>
        public static void Set(string key, DateTime value) => Write(key, value.ToString("o", CultureInfo.InvariantCulture));

        public static void Clear()
        {
            lock (s_lock)
            {
                Values.Clear();
                Save();
            }
        }

        static T Read<T>(string key, T defaultValue, Func<string, T> parse)
        {
            lock (s_lock)
            {
                // A value stored as another type reads as the default.
                if (!Values.TryGetValue(key, out var text) || text == null)
                    return defaultValue;
                try
                {
                    return parse(text);
                }
                catch (FormatException)
                {
                    return defaultValue;
                }
            }
        }

        static void Write(string key, string value)
        {
            lock (s_lock)
            {
                // Setting null removes the key, as the library does.
                if (value == null)
                    Values.Remove(key);
                else
                    Values[key] = value;
                Save();
            }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_values == null)
                {
                    var path = FilePath;
                    s_values = File.Exists(path)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>()
                        : new Dictionary<string, string>();
                }
                return s_values;
            }
        }

        static void Save()
        {
            var path = FilePath;
            var temporary = path + ".tmp";
            File.WriteAllText(temporary, JsonSerializer.Serialize(s_values, new JsonSerializerOptions { WriteIndented = true }));
            File.Move(temporary, path, true);
        }
    }
}
