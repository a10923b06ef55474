using Lantedor.Mobile.Core.Services;

namespace Lantedor.Mobile.Core
{
    /// <summary>
    /// Allow to retrieve the root navigation service
    /// </summary>
    public interface IRootNavigationHost
    {
        /// <summary>
        /// Gets the navigation root.
        /// </summary>
        PageNavigationService RootNavigation { get; }
    }
}
