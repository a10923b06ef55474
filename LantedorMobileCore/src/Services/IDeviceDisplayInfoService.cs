/*
 * Exposes the current Xamarin.Essentials DisplayInfo, a getter for it, and an event raised with
 * new display info.
 */
using System;
using Xamarin.Essentials;

namespace Lantedor.Mobile.Core.Services
{
    public interface IDeviceDisplayInfoService
    {
        DisplayInfo CurrentDisplayInfo { get; }

        event EventHandler<DisplayInfo> DisplayInfoChanged;
        DisplayInfo GetDisplayInfo();
    }
}
