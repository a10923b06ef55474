/*
 * Registers pages and views, can be activated or deactivated, and gets or sets the active
 * PageViewModelBase.
 */
using Xamarin.Forms;
using Lantedor.Mobile.Core.Mvvm;

namespace Lantedor.Mobile.Core.Services
{
    public interface IPageNavigationAware
    {
        void Activate();

        void Deactivate();

        void RegisterPage(Page page);

        void RegisterView(View view);

        PageViewModelBase GetActivePage();

        void SetActivePage(PageViewModelBase viewModel);
    }
}
