using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Lantedor.Mobile.Core.Services
{
    /// <summary>
    /// Implementation of the device display info service
    /// </summary>
    public class DeviceDisplayInfoService : IDeviceDisplayInfoService
    {
        /// <summary>
        /// Provides a cache to the last <see cref="DisplayInfo"/> received from the device.
        /// </summary>
        public DisplayInfo CurrentDisplayInfo { get; private set; }

        /// <summary>
        /// Private backing event so that subscribing can also push the current value.
        /// </summary>
        event EventHandler<DisplayInfo> _displayInfoChanged;

        public event EventHandler<DisplayInfo> DisplayInfoChanged
        {
            add
            {
                _displayInfoChanged += value;
                // The event is called as soon as a listener registers
                // to be sure that the value is updated.
                value?.Invoke(this, GetDisplayInfo());
            }
            remove
            {
                _displayInfoChanged -= value;
            }
        }

        /// <summary>
        /// Create a new display info service. Should never be used directly. Use dependency injection.
        /// </summary>
        public DeviceDisplayInfoService()
        {
            // The static device event keeps this service alive until Dispose runs.
            DeviceDisplay.MainDisplayInfoChanged += OnMainDisplayInfoChanged;
            CurrentDisplayInfo = GetDisplayInfo();
        }

        /// <summary>
        /// <see cref="IDeviceDisplayInfoService.GetDisplayInfo"/>
        /// </summary>
        public DisplayInfo GetDisplayInfo() => DeviceDisplay.MainDisplayInfo;

        /// <summary>
        /// Display info status change event.
        /// Propagate event to platform agnostic parts of the application
        /// </summary>
        void OnMainDisplayInfoChanged(object sender, DisplayInfoChangedEventArgs e)
        {
            // The cache is updated before notifying, so handlers reading CurrentDisplayInfo see
            // the new value.
            CurrentDisplayInfo = e.DisplayInfo;

            try
            {
                // The MessagingCenter message carries no payload; receivers must read
                // CurrentDisplayInfo.
                MessagingCenter.Send(this, "DisplayInfoChanged");

                _displayInfoChanged?.Invoke(this, e.DisplayInfo);
            }
            catch (Exception ex)
            {
                // Handler exceptions are only written to the console; once one throws, the
                // subscribers after it are not called.
                Console.WriteLine($"Exception occurs when display changed : {ex}");
            }
        }

        /// <summary>
        /// Dispose the service.
        /// </summary>
        public void Dispose()
        {
            DeviceDisplay.MainDisplayInfoChanged -= OnMainDisplayInfoChanged;
        }
    }
}
