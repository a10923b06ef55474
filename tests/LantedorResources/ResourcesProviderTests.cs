/*
 * Tests the static resources provider: string lookup for missing, blank and known keys, image
 * bindings made by the resource markup extension, and the Modified event on a culture change. The
 * culture test changes the culture inside try, so the handler is removed and the prior culture is
 * restored whatever the outcome. This matters because the provider's state is static.
 */
using System;
using Lantedor.Resources;
using Lantedor.Tests.MobileCore;
using Moq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xunit;

namespace Lantedor.Tests.Resources
{
    public class ResourcesProviderTests
    {
        [Fact]
        public void MissingKeyComesBackAsTheKey()
        {
            // By default a missing key comes back as itself. With defaults off it comes back as
            // null, and a blank key throws.
            Assert.Equal("STR_NOT_A_KEY", ResourcesProvider.GetString("STR_NOT_A_KEY"));
            Assert.Null(ResourcesProvider.GetString("STR_NOT_A_KEY", useDefaultValue: false));
            Assert.Throws<ArgumentException>(() => ResourcesProvider.GetString(" "));
        }

        [Fact]
        public void AKeyOfTheTableComesBackAsItsTextInEitherCase()
        {
            Assert.Equal("Sign in", ResourcesProvider.GetString("STR_SIGN_IN", useDefaultValue: false));
            // The mixed-case Str_Settings still finds its text.
            Assert.Equal("Settings", ResourcesProvider.GetString("Str_Settings", useDefaultValue: false));
        }

        [Fact]
        public void EachImageBindingShowsTheImageOfItsOwnKey()
        {
            FormsPlatform.Init();
            var target = new Mock<IProvideValueTarget>();
            target.Setup(x => x.TargetProperty).Returns(Image.SourceProperty);
            var services = Mock.Of<IServiceProvider>(x => x.GetService(typeof(IProvideValueTarget)) == target.Object);
            // Two extensions share one service provider. Binding the first must show logo.png, not
            // the banner.png made later.
            var first = (BindingBase)new ResourceExtension("logo.png") { UseNativeFiles = true }.ProvideValue(services);
            var second = (BindingBase)new ResourceExtension("banner.png") { UseNativeFiles = true }.ProvideValue(services);
            var image = new Image();

            image.SetBinding(Image.SourceProperty, first);

            Assert.Equal("logo.png", Assert.IsType<FileImageSource>(image.Source).File);
        }

        [Fact]
        public void ChangingTheCultureRaisesModifiedOnce()
        {
            int raised = 0;
            EventHandler handler = (s, e) => raised++;
            var before = ResourcesProvider.CurrentCulture;
            ResourcesProvider.Modified += handler;
            try
            {
                // Picks whichever of French and English is not current, so setting it is a real
                // change.
                var other = Equals(before, ResourcesProvider.FrenchCulture) ? ResourcesProvider.EnglishCulture : ResourcesProvider.FrenchCulture;
                ResourcesProvider.CurrentCulture = other;
                // Setting the same culture a second time must not raise Modified again.
                ResourcesProvider.CurrentCulture = other;

                Assert.Equal(1, raised);
            }
            finally
            {
                ResourcesProvider.Modified -= handler;
                ResourcesProvider.CurrentCulture = before;
            }
        }
    }
}
