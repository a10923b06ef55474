/*
 * Shows a web page whose title and address come from navigation parameters. InitializeAsync runs
 * base initialization first, then copies Title and passes Url through
 * Commmon.WebPageUtils.MakeCompatible before storing it in the bindable Url property.
 */
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using static Lantedor.Mobile.Interfaces.Pages.Web;

namespace Lantedor.Mobile.General.Pages.ViewModels
{
    public sealed class WebPageViewModel : PageViewModelBase
    {
        private string _url;

        public WebPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
        }

        public string Url
        {
            get => _url;
            set => SetProperty(ref _url, value);
        }

        public override async Task InitializeAsync(NavigationParameters parameters)
        {
            await base.InitializeAsync(parameters);

            // Parameters of any other type leave Title and Url unchanged.
            if (parameters is Parameters pageParameters)
            {
                Title = pageParameters.Title;
                Url = Commmon.WebPageUtils.MakeCompatible(pageParameters.Url);
            }
        }
    }
}
