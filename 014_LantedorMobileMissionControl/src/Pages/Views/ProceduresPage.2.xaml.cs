using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.MissionControl.Pages.Views
{
    public partial class ProceduresPage : Lantedor.Mobile.UI.Core.Components.ExtendedContentPage
    {
    }
}
