using System;

namespace Lantedor.Mobile.Windows.Controls.Data
{
	/// <summary>
	/// Plain settable holder with no validation and no change notification. Any property may still
	/// be null or default when read.
	/// </summary>
	public class DeviceInfo
	{
        #region Public Properties

        /// <summary>
        /// OS version of device.
        /// </summary>
        public string SystemVersion { get; set; }

        /// <summary>
        /// OS name of device.
        /// </summary>
        public string SystemName { get; set; }

        /// <summary>
        /// Device name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Device model.
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// Device Id.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Device battery level.
        /// </summary>
        public float BatteryLevel { get; set; }

        #endregion
    }
}
