/*
 * Defines a page that inherits all of its behavior from AreaViewPage and adds nothing of its own.
 */
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Windows.Controls.Tiles.Views
{
    using Lantedor.Mobile.Windows.Controls.EntityBrowser.Views;

    public class TilesPage : AreaViewPage
    {
        public TilesPage()
        {
        }
    }

}
