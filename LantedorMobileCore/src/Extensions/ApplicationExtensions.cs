/*
 * Finds the page the user is looking at. A master-detail root is first replaced by its detail.
 * Then the top modal page is taken if any modal is open, or else the top of the navigation stack.
 * A navigation page found there is unwrapped to its current page.
 */
using System.Linq;
using Xamarin.Forms;

namespace Lantedor.Mobile.Core.Extensions
{
    public static class ApplicationExtensions
    {
        public static Page GetCurrentPage(this Application app)
        {
            var mainPage = app.MainPage;
            if (mainPage is MasterDetailPage detailPage)
            {
                mainPage = detailPage.Detail;
            }

            var navigation = mainPage.Navigation;

            if (navigation.ModalStack.Count > 0)
            {
                mainPage = navigation.ModalStack.LastOrDefault();
                if (mainPage is NavigationPage currentPageNavigationPage)
                {
                    mainPage = currentPageNavigationPage.CurrentPage;
                }
            }
            else
            {
                // An empty navigation stack makes LastOrDefault return null, so the method returns
                // null.
                mainPage = navigation.NavigationStack.LastOrDefault();
                if (mainPage is NavigationPage currentPageNavigationPage)
                {
                    mainPage = currentPageNavigationPage.CurrentPage;
                }
            }

            return mainPage;
        }
    }
}
