/*
 * Code-behind for a page whose XAML is compiled at build time, extending ExtendedContentPage.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Application.Pages.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DiagnosticPage : UI.Core.Components.ExtendedContentPage
    {
        public DiagnosticPage()
        {
            // Builds the controls declared in the XAML; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
