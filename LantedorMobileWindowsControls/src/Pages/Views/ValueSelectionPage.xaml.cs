/*
 * Code-behind for a page whose visual content comes from its compiled XAML.
 */
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Windows.Controls.Pages.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ValueSelectionPage : ExtendedContentPage
    {
        public ValueSelectionPage()
        {
            // Builds the controls declared in the XAML; without this call the page stays empty.
            InitializeComponent();
        }
    }
}
