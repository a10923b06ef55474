using Lantedor.Mobile.Maps.Pages.ViewModels;
using Lantedor.Mobile.Windows.Controls.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Maps.Pages.Views
{
    /// <summary>
    /// The <see cref="SearchPage"/> is used for finding a specific entity based on the Asset Name. Distance between 2 points will be also showing on this page. Used for Archived Maps and Live Maps
    /// </summary>
    public partial class SearchPage : ModalContentPage
    {
    }
}
