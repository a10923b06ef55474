/*
 * Widget view whose layout comes from its XAML markup, marked with an attribute naming
 * AlarmInstanceWidgetViewModel, with a fixed quick-task height.
 */
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.General.Components.Widgets.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.General.Components.Widgets.Views
{
    [AttachedViewModel(typeof(AlarmInstanceWidgetViewModel))]
    public partial class AlarmInstanceWidget : Lantedor.Mobile.Windows.Controls.Widgets.Views.Widget
    {
        public AlarmInstanceWidget()
        {
            InitializeComponent();
            // Assigned after InitializeComponent, so this value replaces any height the XAML
            // markup sets.
            QuickTaskHeight = 165d;
        }
    }
}
