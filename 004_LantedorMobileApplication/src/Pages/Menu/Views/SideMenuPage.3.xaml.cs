using Lantedor.Enums;
using Lantedor.Mobile.Application.Helpers;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;

namespace Lantedor.Mobile.Application.Pages.Menu.Views
{
    public partial class SideMenuPage : ExtendedContentPage
    {
    }
}
