/*
 * Code-behind for a Widget whose layout is declared in its XAML file, with DoorWidgetViewModel
 * named through the AttachedViewModel attribute.
 */
using Lantedor.Mobile.AccessControl.Components.Widgets.ViewModels;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Windows.Controls.Widgets.Views;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.AccessControl.Components.Widgets.Views
{
    [XamlFilePath("Components/Widgets/DoorWidget.xaml")]
    [AttachedViewModel(typeof(DoorWidgetViewModel))]
    public partial class DoorWidget : Widget
    {
        public DoorWidget()
        {
            // Builds the controls declared in the XAML; without this call the widget shows
            // nothing.
            InitializeComponent();
        }

    }
}
