// A stand-in for Prism.Forms on this machine: the application's stored properties, and page life cycle and platform names.
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Prism.AppModel
{
    public interface IApplicationStore
    {
        IDictionary<string, object> Properties { get; }

        Task SavePropertiesAsync();
    }

    public class ApplicationStore : IApplicationStore
    {
        public IDictionary<string, object> Properties => Application.Current.Properties;

        public Task SavePropertiesAsync() => Application.Current.SavePropertiesAsync();
    }

    public interface IPageLifecycleAware
    {
        void OnAppearing();

        void OnDisappearing();
    }

    public enum RuntimePlatform
    {
        Android,
        iOS,
        macOS,
        Tizen,
        UWP,
        WPF,
        GTK,
        Unknown
    }
}
