/*
 * Builds views against a fresh Forms application whose resources hold a theme. One test checks
 * that a widget view builds under either theme, and the other checks that the entity browser
 * control lists what its view model loads. The browser view gets its view model through the
 * locator's default factory before the view model loads. The test then reads the list view out of
 * the control's grid and binds a cell for each item.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.Windows.Controls.Builders;
using Lantedor.Mobile.Windows.Controls.EntityBrowser.Views;
using Lantedor.Mobile.Windows.Controls.Themes;
using Lantedor.Mobile.Windows.Controls.Widgets.Views;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Tests.MobileCore;
using Prism.Mvvm;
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
        /// <summary>
        /// xUnit makes a new instance for each test, so the platform is initialized before every
        /// test.
        /// </summary>
        public ThemedViewTests()
        {
            FormsPlatform.Init();
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void WidgetViewBuildsInTheTheme(bool dark)
        {
            // A new application for each case, so a theme merged by an earlier case is gone.
            Application.Current = new Application();
            // The cast gives both branches of the conditional one type.
            Application.Current.Resources.MergedDictionaries.Add(dark ? new ThemeDark() : (ResourceDictionary)new ThemeLight());

            var widget = new InsufficientPrivilegesWidget();

            Assert.NotNull(widget.Content);
        }

        [Fact]
        public async Task EntityBrowserViewListsWhatItsViewModelLoads()
        {
            Application.Current = new Application();
            Application.Current.Resources.MergedDictionaries.Add(new ThemeLight());
            var browser = WindowsControlsTests.Browser(new List<Entity>
            {
                WindowsControlsTests.Entity("Doors", "Main door", "Running", new DoorEntity()),
                WindowsControlsTests.Entity("Areas", "Lobby", "Running", new AreaEntity())
            }, itemBuilder: new EntityItemBuilder());
            // As the app's container does, the view model locator hands the control its view model.
            ViewModelLocationProvider.SetDefaultViewModelFactory((v, type) => browser);
            var view = new EntityBrowserCtl();

            // The entities are loaded after the view exists, and the list is read afterwards from
            // its ItemsSource.
            await browser.LoadEntitiesAsync();

            var list = ((Grid)view.Content).Children.OfType<ExtendedListView>().Single();
            var items = ((IEnumerable<IEntityItem>)list.ItemsSource).ToList();
            // Listed by name: Lobby comes before Main door, although the entities were given the
            // other way round.
            Assert.Equal(new[] { "Lobby", "Main door" }, items.Select(x => x.Entity.Name));
            foreach (var item in items)
            {
                // The selector picks a template for each item. Creating the cell and binding it
                // must not throw.
                var cell = (Cell)((DataTemplateSelector)list.ItemTemplate).SelectTemplate(item, list).CreateContent();
                // Binding the row runs its converters (name, icon).
                cell.BindingContext = item;
            }
        }
    }
}
