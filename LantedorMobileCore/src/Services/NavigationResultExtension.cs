/*
 * Adapts a Prism navigation result into the core result type by copying its Success and Exception
 * into a new NavigationResult.
 */
using Lantedor.Mobile.Core.Mvvm;
using Prism.Navigation;

namespace Lantedor.Mobile.Core.Services
{
    public static class NavigationResultExtension
    {
        public static INavigationResult ToInternalNavigationResult(this Prism.Navigation.INavigationResult prismNavigationResult)
        {
            return new NavigationResult(prismNavigationResult);
        }
    }
}
