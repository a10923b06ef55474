namespace Lantedor.Media.Gateway.Client.Interfaces
{
    /// <summary>
    /// A playback speed: the nominal value shown to the user and the real value sent to the server.
    /// </summary>
    public interface IPlaySpeed
    {
        double NominalSpeedValue { get; }
        double RealSpeedValue { get; }
    }
}
