/*
 * Chooses an icon for an intrusion input device from its type name, using exact, case-sensitive
 * string matches.
 */
namespace Lantedor.Mobile.IntrusionDetection.Converters
{
    using Lantedor.Enums;
    using Lantedor.Mobile.Core.Converter;

    public class IntrusionInputDeviceTypeToIconConverter : ValueConverter<string, Icons>
    {
        public override Icons Convert(string inputType)
        {
            switch (inputType)
            {
                case "Burglary":
                    return Icons.ForcedEntry;

                case "Door":
                    return Icons.DoorClosed;

                case "Fence":
                    return Icons.Fence;

                case "Fire":
                    return Icons.Fire;

                // Gas inputs use the CO2 icon.
                case "Gas":
                    return Icons.CO2;

                case "Motion Sensor":
                    return Icons.MotionSensor;

                // Panic, virtual, any unmatched text and null all get the closed-door icon. For
                // example, "motion sensor" in lower case falls to the default.
                case "Panic":
                    return Icons.DoorClosed;

                case "Virtual":
                    return Icons.DoorClosed;

                case "Window":
                    return Icons.Window;

                default:
                    return Icons.DoorClosed;
            }
        }
    }
}
