using Xamarin.Forms;

namespace Lantedor.Mobile.Core.Services
{
    /// <summary>
    ///  A singleton service to get device metrics without the need for the Device.
    /// </summary>
    public sealed class DeviceMetricsService
    {
        static DeviceMetricsService _instance;
        public static DeviceMetricsService Instance
        {
            get
            {

                // Lazy creation without locking, so concurrent first access may create two
                // instances.
                if (_instance == null) _instance = new DeviceMetricsService();

                return _instance;
            }
        }

        /// <summary>
        /// Device heigth in Pixels
        /// </summary>
        public double DeviceHeight { get; set; }

        /// <summary>
        /// Device width in Pixels
        /// </summary>
        public double DeviceWidth { get; set; }

        /// <summary>
        /// Device pixel density
        /// </summary>
        public double DeviceDensity { get; set; }

        DeviceMetricsService()
        {
        }
    }
}
