/*
 * Code-behind for a compiled XAML page; it only loads the page's markup.
 */
using Lantedor.Mobile.Correlation.Pages.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Correlation.Pages.Views
{
    /// <summary>
    /// Details of type view
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DatumDetailsPage
    {
        public DatumDetailsPage()
        {
            // Builds the controls declared in the XAML, which do not exist before this call
            // returns.
            InitializeComponent();
        }
    }
}
