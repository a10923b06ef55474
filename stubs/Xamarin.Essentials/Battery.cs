// A stand-in for Xamarin.Essentials' Battery on this machine: the charge is read from the
// machine's battery where it has one and is full on mains power; there is no energy saver.
using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Xamarin.Essentials
{
    public enum EnergySaverStatus
    {
        Unknown,
        On,
        Off
    }

    public static class Battery
    {
        const string PowerSupplies = "/sys/class/power_supply";

        /// <summary>From 0 to 1.</summary>
        public static double ChargeLevel
        {
            get
            {
                var capacity = Directory.Exists(PowerSupplies)
                    ? Directory.GetDirectories(PowerSupplies, "BAT*").Select(d => Path.Combine(d, "capacity")).FirstOrDefault(File.Exists)
                    : null;
                if (capacity != null && double.TryParse(File.ReadAllText(capacity).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var percent))
                    return percent / 100;
                return 1.0;
            }
        }

        public static EnergySaverStatus EnergySaverStatus => EnergySaverStatus.Off;
    }
}
