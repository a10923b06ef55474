/*
 * Xamarin.Forms partial view whose layout comes from its XAML, tagged with an attribute naming
 * InputWidgetViewModel.
 */
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.IntrusionDetection.Components.Widgets.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.IntrusionDetection.Components.Widgets
{
    /// <summary>
    /// Input widget
    /// </summary>
    [AttachedViewModel(typeof(InputWidgetViewModel))]
    public partial class InputWidget
    {
        public InputWidget()
        {
            // Builds the controls declared in the XAML half of this partial class, so they exist
            // before any code uses them.
            InitializeComponent();
        }
    }
}
