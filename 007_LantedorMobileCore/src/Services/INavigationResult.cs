using Prism.Navigation;

namespace Lantedor.Mobile.Core.Services
{
    /// <summary>
    /// Navigation result that carries a typed value returned by the target page.
    /// </summary>
    public interface INavigationResult<T> : INavigationResult
    {
        T Result { get; }
    }
}
