// A stand-in for 021's MainActivity on this machine: the registration of its initializer whose
// contract is in Lantedor.Mobile.Windows.Controls.
using Lantedor.Mobile.Core.Container;
using Lantedor.Mobile.Windows.Controls.Services;

namespace AndroidHost
{
    public sealed partial class MainActivity
    {
        public sealed partial class AndroidInitializer
        {
            partial void RegisterWindowsControlsTypes(IContainerRegistry containerRegistry)
            {
                containerRegistry.RegisterSingleton<INativeTimeFormatService, NativeTimeFormatService>();
            }
        }
    }
}
