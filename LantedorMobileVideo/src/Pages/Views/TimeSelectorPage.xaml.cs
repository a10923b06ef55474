/*
 * Code-behind for an overlay popup page, tied to TimeSelectorPageViewModel through the
 * AttachedViewModel attribute.
 */
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.UI.Core.Converters;
using Lantedor.Mobile.Video.Pages.ViewModels;
using Forms = Xamarin.Forms;

namespace Lantedor.Mobile.Video.Pages.Views
{
    [AttachedViewModel(typeof(TimeSelectorPageViewModel))]
    public partial class TimeSelectorPage : Windows.Controls.Pages.OverlayPopupPage
    {
        public TimeSelectorPage()
		{
			// Builds the page's XAML-declared controls; they are unavailable before this call.
			InitializeComponent();
		}		
    }
}
