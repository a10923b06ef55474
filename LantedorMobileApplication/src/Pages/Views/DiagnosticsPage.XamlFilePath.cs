/*
 * Declares the diagnostics page, whose layout comes from the XAML file named in the XamlFilePath
 * attribute.
 */
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Application.Pages.Views
{
    [XamlFilePath("Pages/Diagnostics/DiagnosticsPage.xaml")]
    public partial class DiagnosticsPage : ExtendedContentPage
    {
        public DiagnosticsPage()
        {
            // Builds the controls declared in the XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
