/*
 * Code-behind for the incident widget. It loads the compiled XAML layout, and its attached view
 * model attribute links it to IncidentWidgetViewModel.
 */
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Correlation.Components.Widgets.ViewModels;
using Lantedor.Mobile.Windows.Controls.Widgets.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Correlation.Components.Widgets.Views
{
    [AttachedViewModel(typeof(IncidentWidgetViewModel))]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IncidentWidget : Widget
    {
        public IncidentWidget()
        {
            InitializeComponent();
        }
    }
}
