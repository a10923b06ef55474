using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    /// <summary>
    /// Enumeration describing the type of the device.
    /// </summary>
    public class DeviceType
    {
        /// <summary>
        /// Device has no type.
        /// </summary>
        public const string None = "None";
        /// <summary>
        /// The device is an alarm panel input.
        /// </summary>
        public const string AlarmPanelInput = "AlarmPanelInput";
        /// <summary>
        /// The device is an alarm panel output.
        /// </summary>
        public const string AlarmPanelOutput = "AlarmPanelOutput";
        /// <summary>
        /// The device is an analog monitor.
        /// </summary>
        public const string AnalogMonitor = "AnalogMonitor";
        /// <summary>
        /// The device is an audio decoder.
        /// </summary>
        public const string AudioDecoder = "AudioDecoder";
        /// <summary>
        /// The device is an audio encoder.
        /// </summary>
        public const string AudioEncoder = "AudioEncoder";
        /// <summary>
        /// The device is an input.
        /// </summary>
        public const string Input = "Input";
        /// <summary>
        /// The device is an LPR device.
        /// </summary>
        public const string Lpr = "Lpr";
        /// <summary>
        /// The device is an output.
        /// </summary>
        public const string Output = "Output";
        /// <summary>
        /// The device is reader.
        /// </summary>
        public const string Reader = "Reader";
        /// <summary>
        /// The device is a serial port.
        /// </summary>
        public const string Serial = "Serial";
        /// <summary>
        /// The device is a video encoder.
        /// </summary>
        public const string VideoEncoder = "VideoEncoder";
        /// <summary>
        /// The device is a video unit input.
        /// </summary>
        public const string VideoUnitInput = "VideoUnitInput";
        /// <summary>
        /// The device is a video unit output.
        /// </summary>
        public const string VideoUnitOutput = "VideoUnitOutput";

        /// <summary>
        /// Lists the fourteen device kinds in declaration order. EntityTypes.GetSubTypes returns
        /// this same instance for Devices, so a caller that changes the list it got back also
        /// changes this one. Lpr appears in that exact casing, and a lookup using any other casing
        /// will not match it.
        /// </summary>
        public static List<string> Values { get; private set; } = new List<string> { "None", "AlarmPanelInput", "AlarmPanelOutput", "AnalogMonitor", "AudioDecoder", "AudioEncoder", "Input", "Lpr", "Output", "Reader", "Serial", "VideoEncoder", "VideoUnitInput", "VideoUnitOutput" };
    }
}
