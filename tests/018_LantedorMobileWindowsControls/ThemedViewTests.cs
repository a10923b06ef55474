using Lantedor.Mobile.Windows.Controls.Themes;
using Lantedor.Mobile.Windows.Controls.Widgets.Views;
using Lantedor.Tests.MobileCore;
using Xamarin.Forms;
using Xunit;

namespace Lantedor.Tests.WindowsControls
{
    /// <summary>
    /// The views read the theme's resources from the current application, so these run alone.
    /// </summary>
    [Collection(nameof(ApplicationBaseTests))]
    public class ThemedViewTests
    {
        public ThemedViewTests()
        {
            FormsPlatform.Init();
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void WidgetViewBuildsInTheTheme(bool dark)
        {
            Application.Current = new Application();
            Application.Current.Resources.MergedDictionaries.Add(dark ? new ThemeDark() : (ResourceDictionary)new ThemeLight());

            var widget = new InsufficientPrivilegesWidget();

            Assert.NotNull(widget.Content);
        }
    }
}
