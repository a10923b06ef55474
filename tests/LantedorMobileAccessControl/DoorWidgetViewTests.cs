/*
 * Builds a DoorWidget on a fresh Application.Current, once under the light theme and once under
 * the dark theme, and checks that its details content is created.
 */
using Lantedor.Mobile.AccessControl.Components.Widgets.Views;
using Lantedor.Mobile.Windows.Controls.Themes;
using Lantedor.Tests.MobileCore;
using Xamarin.Forms;
using Xunit;

namespace Lantedor.Tests.AccessControl
{
    /// <summary>
    /// The door widget's drawer reads its separator style from the current application's theme.
    /// </summary>
    [Collection(nameof(ApplicationBaseTests))]
    public class DoorWidgetViewTests
    {
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DoorWidgetViewBuildsInTheTheme(bool dark)
        {
            FormsPlatform.Init();
            // A new Application for each case keeps the other case's theme out of the current
            // resources.
            Application.Current = new Application();
            Application.Current.Resources.MergedDictionaries.Add(dark ? new ThemeDark() : (ResourceDictionary)new ThemeLight());

            var widget = new DoorWidget();

            Assert.NotNull(widget.DetailsContent);
        }
    }
}
