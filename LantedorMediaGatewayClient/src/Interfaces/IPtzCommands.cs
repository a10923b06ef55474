namespace Lantedor.Media.Gateway.Client.Interfaces
{
    /// <summary>
    /// Pan and tilt speeds; zero stops the move.
    /// </summary>
    public interface IPanTiltPtzCommand
    {
        int Pan { get; }
        int Tilt { get; }
    }

    /// <summary>
    /// Zoom speed; positive zooms in, negative out, zero stops.
    /// </summary>
    public interface IZoomPtzCommand
    {
        int Zoom { get; }
    }

    public interface IGoToPositionPtzCommand
    {
    }

    public interface IIrisPtzCommand
    {
        Common.IrisPtzCommand.IrisOperation Operation { get; }
        int Speed { get; }
    }

    public interface IFocusPtzCommand
    {
        Common.FocusPtzCommand.FocusDistance Distance { get; }
        int Speed { get; }
    }
}
