/*
 * Only sets the "Dev Mode" page title. It keeps no state and has no commands; its navigation
 * service is handed to the base view model.
 */
using Lantedor.Mobile.Client;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Resources;
using Lantedor.Workspace.Common;
using Lantedor.Sdk;

namespace Lantedor.Mobile.Application.Pages.Settings.ViewModels
{
    internal class DevModeMainPageViewModel : PageViewModelBase
    {

        public DevModeMainPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            Title = "Dev Mode";
        }

    }
}
