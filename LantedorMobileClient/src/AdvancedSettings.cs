/*
 * Holds string settings copied from a dictionary and converts them on read into bool, string, int,
 * float, double or TimeSpan. A static override table, created by the first constructor call and
 * shared by every instance, is checked before each instance's own copy. An override written
 * through any instance therefore affects lookups on all of them until ClearOverridenSettings
 * empties the table. TryGetValue is the single lookup path, and ContainsKeyWithValue builds on it
 * to compare against an expected value.
 */
using System;
using System.Collections.Generic;

namespace Lantedor.Mobile.Client
{
    public class AdvancedSettings
    {
        private readonly Dictionary<string, string> _source;
        /// <summary>
        /// Static, so there is one table for all instances; OverrideAdvancedSetting stores its keys
        /// lowercased.
        /// </summary>
        private static Dictionary<string, string> _overridenSource;

        public int Count
        {
            get
            {
                return _source.Count;
            }
        }

        public AdvancedSettings(IDictionary<string, string> advancedSettings)
        {
            // The copy uses the default case-sensitive comparer while lookups lowercase the name,
            // so a source key is found only if it is stored in lowercase.
            _source = new Dictionary<string, string>(advancedSettings);
            if (_overridenSource == null)
            {
                _overridenSource = new Dictionary<string, string>();
            }
        }

        public void ClearOverridenSettings()
        {
            _overridenSource.Clear();
        }

        public bool ContainsKeyWithValue<T>(string name, T value)
        {
            var hasValue = false;
            if (TryGetValue(name, out T outType))
            {
                var tType = typeof(T);
                if (tType == typeof(string))
                {
                    // Strings compare ignoring case, so a stored "ON" matches "on". A missing key,
                    // or a value that fails conversion, gives false.
                    hasValue = string.Equals((string)(object)outType, (string)(object)value, StringComparison.InvariantCultureIgnoreCase);
                }
                else
                {
                    hasValue = value.Equals(outType);
                }
            }
            return hasValue;
        }

        public bool TryGetValue<T>(string name, out T value)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));

            var hasValue = false;
            value = default;

            var key = name.ToLowerInvariant();
            // An override wins over the source. A key absent from both leaves stringValue null, so
            // the method returns false with value at its default.
            if (!_overridenSource.TryGetValue(key, out var stringValue))
            {
                _source.TryGetValue(key, out stringValue);
            }

            if (stringValue != null)
            {
                // Any T not handled below, such as long, returns false even when the key exists.
                var tType = typeof(T);
                if (tType == typeof(bool))
                {
                    if (bool.TryParse(stringValue, out var boolValue))
                    {
                        value = (T)(object)boolValue;
                        hasValue = true;
                    }
                    else if (int.TryParse(stringValue, out var intValue))
                    {
                        // Reached when the text is not "true" or "false" in any casing. An integer
                        // is read as zero-is-false, so "0" gives false and "5" gives true.
                        value = (T)(object)Convert.ToBoolean(intValue);
                        hasValue = true;
                    }
                }
                else if (tType == typeof(string))
                {
                    value = (T)(object)stringValue;
                    hasValue = true;
                }
                else if (tType == typeof(int))
                {
                    if (int.TryParse(stringValue, out var intValue))
                    {
                        value = (T)(object)intValue;
                        hasValue = true;
                    }
                }
                else if (tType == typeof(float))
                {
                    // float and double parse with the current culture's number format, while
                    // TimeSpan below uses the invariant culture.
                    if (float.TryParse(stringValue, out var floatValue))
                    {
                        value = (T)(object)floatValue;
                        hasValue = true;
                    }
                }
                else if (tType == typeof(double))
                {
                    if (double.TryParse(stringValue, out var doubleValue))
                    {
                        value = (T)(object)doubleValue;
                        hasValue = true;
                    }
                }
                else if (tType == typeof(TimeSpan))
                {
                    if (TimeSpan.TryParse(stringValue, System.Globalization.CultureInfo.InvariantCulture, out var timeSpanValue))
                    {
                        value = (T)(object)timeSpanValue;
                        hasValue = true;
                    }
                }
            }
            return hasValue;
        }

        public string GetAllAdvancedSettingsAsString()
        {
            // Lists only the copied source settings, not the overrides, as one "key: value" line
            // each ending in CRLF. An empty source gives an empty string.
            var allAdvancedOverridenSettings = "";
            foreach (var pair in _source)
            {
                allAdvancedOverridenSettings += $"{pair.Key}: {pair.Value}\r\n";
            }
            return allAdvancedOverridenSettings;
        }

        public virtual bool OverrideAdvancedSetting(string name, string value)
        {
            // The name is lowercased before the try block, so a null name throws instead of
            // returning false. Insert-or-replace keeps one entry per lowercased key.
            var key = name.ToLowerInvariant();
            try
            {
                if (_overridenSource.ContainsKey(key))
                {
                    _overridenSource[key] = value;
                }
                else
                {
                    _overridenSource.Add(key, value);
                }
            }
            catch
            {
                return false;
            }

            return true;
        }
    }
}
