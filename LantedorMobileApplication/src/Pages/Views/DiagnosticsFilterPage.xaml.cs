/*
 * Page whose only behaviour is loading its XAML-declared layout when constructed.
 */
using Lantedor.Mobile.Application.Pages.ViewModels;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Application.Pages.Views
{
    public partial class DiagnosticsFilterPage : ExtendedContentPage
    {
        public DiagnosticsFilterPage()
        {
            // Builds the controls declared in the page's XAML; named elements stay null until this
            // runs.
            InitializeComponent();
        }
    }
}
