/*
 * Converts between this library's NavigationParameters and Prism's parameter collection: the
 * internal object travels inside Prism's parameters under PageParametersName and is read back out,
 * with Prism's navigation mode copied onto it.
 */
using Prism.Navigation;

namespace Lantedor.Mobile.Core.Navigation
{
    public static class NavigationParameterExtensions
    {
        internal static NavigationParameters ToInternalNavigationParameters(this INavigationParameters prismParameters)
        {
            if (prismParameters != null)
            {
                if (!prismParameters.TryGetValue(NavigationParameters.PageParametersName, out NavigationParameters parameters))
                {
                    parameters = new NavigationParameters();
                }

                try
                {
                    // The explicit enum cast maps by numeric value, not by name; if reading the
                    // mode throws, the object keeps its previous mode, Unknown for a fresh one.
                    parameters.NavigationMode = (NavigationMode)prismParameters.GetNavigationMode();
                }
                catch { }

                return parameters;
            }

            return null;
        }

        internal static INavigationParameters ToPrismNavigationParameters(this NavigationParameters internalParameters)
        {
            if (internalParameters != null)
            {
                var prismParameters = new Prism.Navigation.NavigationParameters();
                prismParameters.Add(NavigationParameters.PageParametersName, internalParameters);
                return prismParameters;
            }

            return null;
        }
    }
}
