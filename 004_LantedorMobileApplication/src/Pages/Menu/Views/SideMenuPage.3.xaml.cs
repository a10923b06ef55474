using Lantedor.Enums;
using Lantedor.Mobile.Application.Client;
using Lantedor.Mobile.Application.Helpers;
using Lantedor.Mobile.Application.Models;
using Lantedor.Mobile.Application.Module;
using Lantedor.Mobile.Application.Pages.NonAccessibleChannelsPage.ViewModels;
using Lantedor.Mobile.Application.Pages.Security;
using Lantedor.Mobile.Controls;
using Lantedor.Mobile.Controls.Services;
using Lantedor.Mobile.Controls.ViewModels;
using Lantedor.Mobile.Interface.Events;
using Lantedor.Mobile.Interface.Services;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.UI.Core.Helpers;
using Xamarin.Forms;

namespace Lantedor.Mobile.Application.Pages.Menu.Views
{
    public partial class SideMenuPage : ExtendedContentPage
    {
    }
}
