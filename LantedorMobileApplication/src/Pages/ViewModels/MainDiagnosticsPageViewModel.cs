/*
 * A view model with no state or commands of its own; its constructor and OnNavigatedTo only pass
 * through to PageViewModelBase.
 */
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;

namespace Lantedor.Mobile.Application.Pages.ViewModels
{
    public class MainDiagnosticsPageViewModel : PageViewModelBase
    {
        public MainDiagnosticsPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {

        }
        public override Task OnNavigatedTo(NavigationParameters parameters)
        {
            return base.OnNavigatedTo(parameters);
        }
    }
}
