/*
 * Xamarin.Forms widget view whose layout comes from its paired XAML file, tagged with
 * InsufficientPrivilegesWidgetViewModel as its attached view model.
 */
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Windows.Controls.Widgets.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Lantedor.Mobile.Windows.Controls.Widgets.Views
{
    [AttachedViewModel(typeof(InsufficientPrivilegesWidgetViewModel))]
    public partial class InsufficientPrivilegesWidget : Widget
    {
        public InsufficientPrivilegesWidget()
        {
            // Builds the controls declared in the XAML; without this call the widget shows
            // nothing.
            InitializeComponent();
        }
    }
}
