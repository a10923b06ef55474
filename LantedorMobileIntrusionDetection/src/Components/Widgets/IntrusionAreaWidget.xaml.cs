/*
 * Widget view code-behind, tagged with an attribute naming IntrusionAreaWidgetViewModel, that adds
 * no behaviour beyond building its layout.
 */
using Lantedor.Mobile.IntrusionDetection.Components.Widgets.ViewModel;
using Lantedor.Mobile.Core.Mvvm;

namespace Lantedor.Mobile.IntrusionDetection.Components.Widgets
{
    [AttachedViewModel(typeof(IntrusionAreaWidgetViewModel))]
    public partial class IntrusionAreaWidget : Windows.Controls.Widgets.Views.Widget
    {
        public IntrusionAreaWidget()
        {
            // Creates the controls declared in the matching XAML markup.
            InitializeComponent();
        }
    }
}
