// A stand-in for Plugin.DeviceInfo on this machine: the machine's own name, maker and system
// version, the running program's version, the platform that Xamarin.Forms runs as, and a
// phone idiom to match the phone-sized screen.
using System;
using System.IO;
using System.Reflection;
using Plugin.DeviceInfo.Abstractions;
using Xamarin.Forms;

namespace Plugin.DeviceInfo
{
    public static class CrossDeviceInfo
    {
        public static IDeviceInfo Current { get; } = new MachineInfo();

        class MachineInfo : IDeviceInfo
        {
            const string MachineDetails = "/sys/class/dmi/id/";

            static Version ProgramVersion => Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(1, 0, 0, 0);

            public string Id => ReadDetail("/etc/machine-id") ?? Environment.MachineName;

            public string Model => ReadDetail("product_name") ?? Environment.OSVersion.Platform.ToString();

            public string Manufacturer => ReadDetail("sys_vendor") ?? "unknown";

            public string DeviceName => Environment.MachineName;

            public string Version => Environment.OSVersion.Version.ToString();

            public Version VersionNumber => Environment.OSVersion.Version;

            public string AppVersion => ProgramVersion.ToString(3);

            public string AppBuild => Math.Max(ProgramVersion.Revision, 0).ToString();

            public Platform Platform
            {
                get
                {
                    try
                    {
                        switch (Device.RuntimePlatform)
                        {
                            case Device.Android: return Platform.Android;
                            case Device.iOS: return Platform.iOS;
                            case Device.UWP: return Platform.Windows;
                            default: return Platform.Unknown;
                        }
                    }
                    catch (InvalidOperationException)
                    {
                        // Forms is not started yet.
                        return Platform.Unknown;
                    }
                }
            }

            /// <summary>
            /// Always Phone in this stub, and IsDevice below is always true, whereas
            /// Plugin.DeviceInfo reports the device's real idiom and gives false on an emulator or
            /// simulator.
            /// </summary>
            public Idiom Idiom => Idiom.Phone;

            public bool IsDevice => true;

            static string ReadDetail(string name)
            {
                try
                {
                    var value = File.ReadAllText(Path.Combine(MachineDetails, name)).Trim();
                    return value.Length > 0 ? value : null;
                }
                catch (IOException)
                {
                    return null;
                }
                catch (UnauthorizedAccessException)
                {
                    return null;
                }
            }
        }
    }
}
