/*
 * Code-behind for a page whose layout comes entirely from its XAML markup, loaded at construction.
 */
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.AutoVu.Pages.Views
{
    [XamlFilePath("Pages/ReadDetailsPage.xaml")]
    public partial class ReadDetailsPage : ExtendedContentPage
    {
        public ReadDetailsPage()
        {
            // Builds the page from the XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
