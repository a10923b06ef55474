// A stand-in for Prism.Forms on this machine: navigation between pages by their registered names.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Prism.Navigation
{
    public interface INavigationService
    {
        Task<INavigationResult> GoBackAsync();

        Task<INavigationResult> GoBackAsync(INavigationParameters parameters);

        Task<INavigationResult> NavigateAsync(string name);

        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters);
    }

    /// <summary>
    /// A navigation service that navigates from a given page.
    /// </summary>
    public interface IPageAware
    {
        Page Page { get; set; }
    }

    public enum PageNavigationSource
    {
        NavigationService,
        Device
    }
}
