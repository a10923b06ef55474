/*
 * Gives the partial IncidentPage class a parameterless constructor that only calls
 * InitializeComponent, which in Xamarin.Forms builds the page's markup-declared layout.
 */
using Lantedor.Mobile.MissionControl.Pages.ViewModels;
using Xamarin.Forms;

namespace Lantedor.Mobile.MissionControl.Pages.Views
{
    public partial class IncidentPage
    {
        public IncidentPage() => InitializeComponent();
    }
}
