/*
 * Wraps one speed that serves as both the nominal and the real value; Live is a shared instance at
 * the normal speed of 1.0.
 */
using Lantedor.Media.Gateway.Client.Interfaces;

namespace Lantedor.Media.Gateway.Client.Common
{
    public class PlaySpeed : IPlaySpeed
    {
        public static readonly PlaySpeed Live = new PlaySpeed(1.0);

        public double NominalSpeedValue { get; }
        public double RealSpeedValue { get; }

        public PlaySpeed(double speed)
        {
            NominalSpeedValue = speed;
            RealSpeedValue = speed;
        }
    }
}
