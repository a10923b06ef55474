/*
 * Holds the pan-tilt, zoom, iris and focus requests as values fixed at construction. Each
 * parameterless constructor leaves every field at its default, either zero or the first enum
 * member Stop, which makes it the stop form of that command.
 */
using Lantedor.Media.Gateway.Client.Interfaces;

namespace Lantedor.Media.Gateway.Client.Common
{
    /// <summary>
    /// Built without arguments, each command stops its move.
    /// </summary>
    public class PanTiltPtzCommand : IPanTiltPtzCommand
    {
        public int Pan { get; }
        public int Tilt { get; }

        public PanTiltPtzCommand()
        {
        }

        public PanTiltPtzCommand(int pan, int tilt)
        {
            Pan = pan;
            Tilt = tilt;
        }
    }

    public class ZoomPtzCommand : IZoomPtzCommand
    {
        public int Zoom { get; }

        public ZoomPtzCommand()
        {
        }

        public ZoomPtzCommand(int zoom)
        {
            Zoom = zoom;
        }
    }

    public class IrisPtzCommand : IIrisPtzCommand
    {
        public enum IrisOperation
        {
            /// <summary>
            /// Stop must stay the first member, because a default IrisOperation, as left by the
            /// parameterless constructor, means stop.
            /// </summary>
            Stop,
            Increment,
            Decrement
        }

        public IrisOperation Operation { get; }
        public int Speed { get; }

        public IrisPtzCommand()
        {
        }

        public IrisPtzCommand(IrisOperation operation, int speed)
        {
            Operation = operation;
            Speed = speed;
        }
    }

    public class FocusPtzCommand : IFocusPtzCommand
    {
        public enum FocusDistance
        {
            /// <summary>
            /// Stop must stay the first member, because a default FocusDistance, as left by the
            /// parameterless constructor, means stop.
            /// </summary>
            Stop,
            Near,
            Far
        }

        public FocusDistance Distance { get; }
        public int Speed { get; }

        public FocusPtzCommand()
        {
        }

        public FocusPtzCommand(FocusDistance distance, int speed)
        {
            Distance = distance;
            Speed = speed;
        }
    }
}
