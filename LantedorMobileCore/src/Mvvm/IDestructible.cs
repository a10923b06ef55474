using Prism.Navigation;

namespace Lantedor.Mobile.Core.Mvvm
{
    /// <summary>
    /// Adds a destroyed flag to Prism's destruction contract.
    /// </summary>
    public interface IDestructible : Prism.Navigation.IDestructible
    {
        /// <summary>
        /// Returns true  if the page is destroyed
        /// </summary>
        bool IsDestroyed { get; }
    }
}
