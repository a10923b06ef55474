// A stand-in for Prism.Forms on this machine: the device's platform and main thread, and the platform's services.
using System;
using Prism.AppModel;
using Xamarin.Forms;

namespace Prism.Services
{
    public interface IDeviceService
    {
        RuntimePlatform RuntimePlatform { get; }

        void BeginInvokeOnMainThread(Action action);
    }

    public class DeviceService : IDeviceService
    {
        public RuntimePlatform RuntimePlatform
            => Enum.TryParse(Device.RuntimePlatform, out RuntimePlatform platform) ? platform : RuntimePlatform.Unknown;

        public void BeginInvokeOnMainThread(Action action) => Device.BeginInvokeOnMainThread(action);
    }

    public interface IDependencyService
    {
        T Get<T>() where T : class;
    }

    public class DependencyService : IDependencyService
    {
        public T Get<T>() where T : class => Xamarin.Forms.DependencyService.Get<T>();
    }
}
