/*
 * Xamarin.Forms page whose layout is declared in its paired XAML file.
 */
using Lantedor.Mobile.Application.Pages.ViewModels;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Application.Pages.Views
{
    public partial class DiagnosticsSummaryPage : ExtendedContentPage
    {
        public DiagnosticsSummaryPage()
        {
            // Builds the controls declared in that XAML, so it must run before the page is shown.
            InitializeComponent();
        }
    }
}
