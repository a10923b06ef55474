/*
 * Sets the support page title from the localized string resources when the view model is built; it
 * holds no other state or behavior.
 */
namespace Lantedor.Mobile.Application.Pages.Settings.ViewModels
{
    using Core.Mvvm;
    using Core.Services;
    using Resources;

    public class SupportPageViewModel : PageViewModelBase
    {
        #region Constructors

        public SupportPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            Title = ResourcesProvider.GetString("STR_SUPPORT");
        }

        #endregion
    }
}
