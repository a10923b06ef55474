namespace Lantedor.Mobile.Core.Navigation
{
    /// <summary>
    /// Notified of the navigations to and from an element, with this app's NavigationParameters.
    /// </summary>
    public interface INavigationAware : INavigatedAware
    {
    }
}
