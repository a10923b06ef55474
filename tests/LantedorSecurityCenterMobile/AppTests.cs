using System.Reflection;
using System.Runtime.CompilerServices;
using Lantedor.Mobile.Core.Container;
using Lantedor.Mobile.Windows.Controls.Pages.Views;
using Lantedor.SecurityCenterMobile.Common;
using Lantedor.Tests.MobileCore;
using Xunit;

namespace Lantedor.Tests.SecurityCenterMobile
{
    public class AppTests
    {
        /// <summary>
        /// The shared pages the modules open by name are registered with the navigation by the
        /// app: the full-screen image a datum's snapshot or QR code opens among them.
        /// </summary>
        [Fact]
        public void TheAppRegistersTheFullScreenImagePageForNavigation()
        {
            FormsPlatform.Init();
            var registry = new ContainerExtension(new DryIoc.Container());
            // The app as its start hands it the container, short of the start itself.
            var app = (App)RuntimeHelpers.GetUninitializedObject(typeof(App));
            typeof(Prism.PrismApplicationBase).GetField("_containerExtension", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(app, registry);

            typeof(App).GetMethod("RegisterTypes", BindingFlags.Instance | BindingFlags.NonPublic, new[] { typeof(IContainerRegistry) })
                .Invoke(app, new object[] { registry });

            var name = Lantedor.Mobile.Interfaces.Pages.FullscreenImage.Id;
            Assert.True(registry.Instance.IsRegistered(typeof(object), name));
            Assert.Equal(typeof(FullscreenImagePage), Prism.Navigation.PageNavigationRegistry.GetPageType(name));
        }
    }
}
