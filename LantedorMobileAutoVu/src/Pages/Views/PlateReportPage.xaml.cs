/*
 * Page code-behind whose only work is loading its XAML layout.
 */
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.AutoVu.Pages.Views
{
    public partial class PlateReportPage : ExtendedContentPage
    {
        public PlateReportPage()
        {
            // Builds the controls declared in XAML; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
