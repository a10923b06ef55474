/*
 * Widget view tagged through AttachedViewModel with DatumWidgetViewModel, whose layout comes
 * entirely from its paired XAML markup.
 */
using Lantedor.Mobile.Correlation.Components.Widgets.ViewModels;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Windows.Controls.Widgets.Views;

namespace Lantedor.Mobile.Correlation.Components.Widgets.Views
{
    [AttachedViewModel(typeof(DatumWidgetViewModel))]
    public partial class DatumWidget : Widget
    {
        public DatumWidget()
        {
            // Builds the XAML-declared content; named elements exist only after this call.
            InitializeComponent();
        }
    }
}
