namespace Lantedor.Mobile.IntrusionDetection.Converters
{
    using Lantedor.Enums;
    using Lantedor.Mobile.Core.Converter;

    /// <summary>
    /// Matching on the type text is exact and case-sensitive. Panic, Virtual and any unknown type
    /// share the door icon.
    /// </summary>
    public class IntrusionInputDeviceTypeToIconConverter : ValueConverter<string, Icons>
    {
        public override Icons Convert(string inputType)
        {
            switch (inputType)
            {
                case "Burglary":
                    return Icons.EntityGeneralSuspect;

                case "Door":
                    return Icons.Door;

                case "Fence":
                    return Icons.IntrusionFence;

                case "Fire":
                    return Icons.Colleague;

                case "Gas":
                    return Icons.Cloud;

                // The space in this label is part of the match.
                case "Motion Sensor":
                    return Icons.OccupancyStatsMin;

                case "Panic":
                    return Icons.Door;

                case "Virtual":
                    return Icons.Door;

                case "Window":
                    return Icons.IntrusionWindow;

                default:
                    return Icons.Door;
            }
        }
    }
}
