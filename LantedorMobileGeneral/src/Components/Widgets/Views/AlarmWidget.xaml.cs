/*
 * Code-behind for an alarm widget view, tagged with AlarmWidgetViewModel through the
 * AttachedViewModel attribute.
 */
using Lantedor.Mobile.General.Components.Widgets.ViewModels;
using Lantedor.Mobile.Core.Mvvm;
using Xamarin.Forms;

namespace Lantedor.Mobile.General.Components.Widgets.Views
{
    using Lantedor.Mobile.Windows.Controls.Widgets.Views;

    /// <summary>
    /// Represents an alarm widget view.
    /// </summary>
    [AttachedViewModel(typeof(AlarmWidgetViewModel))]
    public partial class AlarmWidget : Widget
    {
        public AlarmWidget()
        {
            // Loads the XAML-declared layout; named child elements are unset before this call.
            InitializeComponent();
        }
    }
}
