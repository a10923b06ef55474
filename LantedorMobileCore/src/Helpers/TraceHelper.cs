/*
 * Collects diagnostic details as string dictionaries for tracing: elapsed times, device,
 * connection and battery facts, screen metrics, the public property values of any object, and
 * counts of the diagnostics that an IDiagnosticHost application has recorded. Each group has a
 * companion method that turns its dictionary into "Key: Value" lines. The device and display
 * readers return null instead of throwing. Property lists found by reflection are cached per type
 * for the life of the process.
 */
using Plugin.DeviceInfo;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using System.Linq;
using Application = Xamarin.Forms.Application;
using Lantedor.Mobile.Core.Services;
using Xamarin.Forms;
using System.Collections;
using System.Reflection;
using System.Text;
using System.Globalization;

namespace Lantedor.Mobile.Core.Helpers
{
    public static class TraceHelper
    {
        public static bool IsConnected => IsCellular || IsWifi;

        /// <summary>
        /// Cellular counts only when WiFi is absent, so IsCellular and IsWifi are never both true
        /// and WiFi takes priority.
        /// </summary>
        public static bool IsCellular => Connectivity.ConnectionProfiles.Contains(ConnectionProfile.Cellular)
             && !Connectivity.ConnectionProfiles.Contains(ConnectionProfile.WiFi);

        public static bool IsWifi => Connectivity.ConnectionProfiles.Contains(ConnectionProfile.WiFi);

        /// <summary>
        /// Adds the same two keys as GetPropertiesWithTime. For example, 1234.5 ms gives "1.2345"
        /// and "1234.5". Dictionary.Add throws if either key is already present.
        /// </summary>
        public static void AppendTimeToProperties(double elapsedTime, ref Dictionary<string, string> properties)
        {
            properties.Add("Time Rounded (s)", (elapsedTime / 1000).ToString("G", CultureInfo.InvariantCulture));
            properties.Add("Time Exact (ms)", elapsedTime.ToString("G", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// timeFormat applies to both values with the invariant culture. For example, "N0" with
        /// 1234 ms gives "1" and "1,234".
        /// </summary>
        public static Dictionary<string, string> GetPropertiesWithTime(double elapsedTimeInMs, string timeFormat = "G")
        {
            var properties = new Dictionary<string, string>() {
                    { "Time Rounded (s)", (elapsedTimeInMs / 1000).ToString(timeFormat, CultureInfo.InvariantCulture) },
                    { "Time Exact (ms)", (elapsedTimeInMs).ToString(timeFormat, CultureInfo.InvariantCulture) },
                };

            return properties;
        }

        public static Dictionary<string, string> GetCommonDeviceInfo(bool includeConnectionType = false, bool includeBatteryInfo = false)
        {
            try
            {
                var deviceInfo = CrossDeviceInfo.Current;
                var properties = new Dictionary<string, string>() {
                    { "Phone", deviceInfo.Model + (deviceInfo.IsDevice?"":" (Emulator)")},
                    { "Manufacturer", deviceInfo.Manufacturer },
                    { "Version", deviceInfo.Version},
                    { "AppVersion" , deviceInfo.AppVersion+" - "+deviceInfo.AppBuild },
                    { "DeviceName" , deviceInfo.DeviceName },
                    { "VersionNumber" , deviceInfo.VersionNumber.ToString() },
                    { "Idiom" , deviceInfo.Idiom.ToString()},
                };

                if (includeConnectionType)
                {
                    // The checks go WiFi first, then cellular only, then "Not Connected".
                    properties.Add("Connection", IsWifi ? "Wifi" : IsCellular ? "Cellular" : "Not Connected");
                }

                if (includeBatteryInfo)
                {
                    // ChargeLevel is a 0 to 1 fraction, so 0.85 becomes "85% ". The text keeps a
                    // trailing space.
                    properties.Add("Battery", (Battery.ChargeLevel * 100).ToString("G", CultureInfo.InvariantCulture) + "% ");
                    properties.Add("Energy Saver", Enum.GetName(typeof(EnergySaverStatus), Battery.EnergySaverStatus));
                }

                return properties;
            }
            catch
            {
                return null;
            }
        }

        public static string GetCommonDeviceInfoToString(bool includeConnectionType = false, bool includeBatteryInfo = false)
        {
            var collection = GetCommonDeviceInfo(includeConnectionType, includeBatteryInfo);
            string result = "";
            foreach (KeyValuePair<string, string> pair in collection)
            {
                // Every pair ends with "\r\n", so a non-empty result ends with a line break.
                result += $"{pair.Key}: {pair.Value}\r\n";
            }
            return result;
        }

        public static Dictionary<string, string> GetDeviceDisplayInfo()
        {
            try
            {
                var deviceInfo = DeviceDisplay.MainDisplayInfo;
                var properties = new Dictionary<string, string>() {
                    { "Orientation", deviceInfo.Orientation.ToString() },
                    { "Rotation", deviceInfo.Rotation.ToString()},
                    { "Width" , deviceInfo.Width.ToString()},
                    { "Height", deviceInfo.Height.ToString()},
                    { "ScreenDensity", deviceInfo.Density.ToString()},
                };

                // The values are the raw MainDisplayInfo readings, formatted with the current
                // culture.
                return properties;
            }
            catch
            {
                return null;
            }
        }

        public static string GetDeviceDisplayInfoToString()
        {
            string result = "";
            var collection = GetDeviceDisplayInfo();
            foreach (KeyValuePair<string, string> pair in collection)
            {
                result += $"{pair.Key}: {pair.Value}\r\n";
            }
            return result;
        }

        // We're keeping the cache for the whole lifetime of the application.
        private static readonly Dictionary<Type, PropertyInfo[]> ObjectPropertiesCache = new Dictionary<Type, PropertyInfo[]>();

        /// <summary>
        /// Reads each public property of obj into a name-to-text map. A null value becomes "null",
        /// and an empty collection also becomes "null". A Guid collection gives its count under the
        /// name plus ".Count". Any other collection lists its items, each followed by " | ", so [1,
        /// 2] gives "1 | 2 | ". A null obj, or a property that throws on read, ends the loop, and
        /// the entries gathered so far are returned.
        /// </summary>
        public static Dictionary<string, string> GetObjectProperties(object obj)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();

            try
            {
                var reportType = obj.GetType();
                PropertyInfo[] properties;
                if (!ObjectPropertiesCache.ContainsKey(reportType))
                {
                    properties = reportType.GetProperties();
                    // The first call for a type reflects its properties and stores them, and later
                    // calls reuse that array.
                    ObjectPropertiesCache.Add(reportType, properties);
                }
                else
                {
                    properties = ObjectPropertiesCache.FirstOrDefault(x => x.Key == reportType).Value;
                }

                foreach (PropertyInfo prop in properties)
                {
                    var value = prop.GetValue(obj) ?? "null";
                    string s = string.Empty;
                    string valueName = prop.Name;
                    if (value is ICollection col)
                    {
                        if (col.Count > 0)
                        {
                            // Collection
                            if (col is ICollection<Guid> guids)
                            {
                                s = guids.Count.ToString();
                                valueName += ".Count";
                            }
                            else
                            {
                                var e = col.GetEnumerator();
                                for (int i = 0; i < col.Count; ++i)
                                {
                                    e.MoveNext();
                                    // A null item adds only the separator.
                                    s += e.Current?.ToString() + " | ";
                                }
                            }
                        }
                        else
                        {
                            s = "null";
                        }
                    }
                    else
                    {
                        s = value.ToString();
                    }

                    info.Add(valueName, s);
                }
            }
            catch (Exception ex)
            {
                System.Console.Write(ex);
                return info;
            }

            return info;
        }

        /// <summary>
        /// Summarises the diagnostics recorded by the application's tracer, and returns an empty
        /// dictionary when the application is not an IDiagnosticHost. For example, two "Error"
        /// entries from tracer "A" and one "Info" entry from "B" give Total 3, "Severity Error" 2,
        /// "Severity Info" 1, "Tracer A" 2 and "Tracer B" 1.
        /// </summary>
        public static Dictionary<string, string> GetAllTracerInfo()
        {
            var traceProperties = new Dictionary<string, string>();
            var severities = new Dictionary<string, int>();
            var tracers = new Dictionary<string, int>();
            if (Application.Current is IDiagnosticHost host)
            {
                // First and Last throw on an empty LastDiagnostics, so Start and End are added only
                // when there is at least one diagnostic entry.
                if (host.DiagnosticTracer.LastDiagnostics.Any())
                {
                    var start = host.DiagnosticTracer.LastDiagnostics.First().Timestamp;
                    var end = host.DiagnosticTracer.LastDiagnostics.Last().Timestamp;
                    // The first and last entries' timestamps are shown as local long-time strings.
                    traceProperties.Add("Start", start.ToLocalTime().ToLongTimeString());
                    traceProperties.Add("End", end.ToLocalTime().ToLongTimeString());
                }

                foreach (var trace in host.DiagnosticTracer.LastDiagnostics)
                {
                    if (!severities.ContainsKey(trace.LogSeverity))
                        severities[trace.LogSeverity] = 0;
                    severities[trace.LogSeverity]++;
                    if (!tracers.ContainsKey(trace.TracerID))
                        tracers[trace.TracerID] = 0;
                    tracers[trace.TracerID]++;
                }

                // Every entry is counted under exactly one severity, so this sum equals the number
                // of entries.
                traceProperties.Add("Total", severities.Select(pair => pair.Value).Sum().ToString());
                foreach (var pair in severities)
                {
                    traceProperties.Add("Severity " + pair.Key, pair.Value.ToString());
                }
                foreach (var pair in tracers)
                {
                    traceProperties.Add("Tracer " + pair.Key, pair.Value.ToString());
                }
            }
            return traceProperties;
        }

        public static string GetAllTracerInfoToString()
        {
            return InfoToString(GetAllTracerInfo());
        }

        /// <summary>
        /// Writes each pair as "Key: Value" followed by Environment.NewLine, not the fixed "\r\n"
        /// used by the other ToString methods.
        /// </summary>
        public static string InfoToString(Dictionary<string, string> info)
        {
            var sb = new StringBuilder();
            foreach (var kv in info)
                sb.AppendLine(kv.Key + ": " + kv.Value);
            return sb.ToString();
        }
    }
}
