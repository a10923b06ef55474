using Prism.Navigation;

namespace Lantedor.Mobile.Core.Services
{
    /// <summary>
    /// Result of a navigation of the app.
    /// </summary>
    public interface INavigationResult : Prism.Navigation.INavigationResult
    {
    }

    /// <summary>
    /// Navigation result that carries a typed value returned by the target page.
    /// </summary>
    public interface INavigationResult<T> : INavigationResult
    {
        T Result { get; }
    }
}
