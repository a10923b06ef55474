/*
 * Code-behind for a Xamarin.Forms page derived from ExtendedContentPage, whose layout comes
 * entirely from its companion XAML, which the constructor loads.
 */
using Lantedor.Mobile.AutoVu.Converters;
using Lantedor.Mobile.AutoVu.Pages.ViewModels;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.UI.Core.Behaviors;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.UI.Core.Effects;
using Lantedor.Resources;
using Lantedor.Mobile.Windows.Controls.Controls;
using Lantedor.Mobile.Windows.Controls.Controls.Views;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.AutoVu.Pages.Views
{
    public partial class PlateReportFilterPage : ExtendedContentPage
    {
        public PlateReportFilterPage()
        {
            // Builds the XAML-defined layout; elements named in the markup stay null until this
            // returns, so any setup using them must follow it.
            InitializeComponent();
        }
    }
}
