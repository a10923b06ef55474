// A stand-in for Plugin.DeviceInfo.Abstractions: the device details and their kinds.
using System;

namespace Plugin.DeviceInfo.Abstractions
{
    public enum Platform
    {
        Unknown,
        Android,
        iOS,
        Windows
    }

    public enum Idiom
    {
        Unknown,
        Phone,
        Tablet,
        Desktop
    }

    public interface IDeviceInfo
    {
        string Id { get; }

        string Model { get; }

        string Manufacturer { get; }

        string DeviceName { get; }

        string Version { get; }

        Version VersionNumber { get; }

        string AppVersion { get; }

        string AppBuild { get; }

        Platform Platform { get; }

        Idiom Idiom { get; }

        bool IsDevice { get; }
    }
}
