/*
 * Backs the main frame page: it builds side-menu pages through the DI container and turns a
 * side-menu selection into a navigation. It also re-raises the workspace's ModulesLoaded
 * notification as its own event. When it arrives with startup parameters it passes them on to the
 * login page. The overrides for initialization, leaving and navigation-service activation are left
 * empty.
 */
using System;
using System.Threading.Tasks;
using Lantedor.Mobile.Application.Pages.Menu;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Workspace;
using DryIoc;
using Xamarin.Forms;

namespace Lantedor.Mobile.Application.Pages.ViewModels
{
  /// <summary> 
  /// ViewModel for the MainFramePage
  /// </summary>
  public sealed class MainFramePageViewModel : PageViewModelBase
  {
    #region Fields

    /// <summary>
    /// DryIoc container, used only to resolve side-menu page instances so that their dependencies
    /// are injected.
    /// </summary>
    private readonly IContainer _container;

    #endregion

    #region Models
    public ActionCommand<SideMenuOption> NavigateToItemCommand { get; set; }

    internal IPageBehaviorFactory PageBehaviorFactory { get; }

    #endregion

    #region Constructor

    /// <inheritdoc />
    public MainFramePageViewModel(IContainer container, INavigationService navigationService, IWorkspace workspace, IPageBehaviorFactory pageBehaviorFactory)
      : base(navigationService)
    {
      _container = container;
      PageBehaviorFactory = pageBehaviorFactory;
      // The handler is attached for the life of the workspace object and is never detached in the
      // shown code.
      workspace.ModulesLoaded += WorkspaceOnModulesLoaded;

      NavigateToItemCommand = new ActionCommand<SideMenuOption>(OnNavigateToItemCommandCommandExecute);
    }

    #endregion

    /// <summary>
    /// Resolves the page type from the container rather than constructing it, so T must be
    /// registered there.
    /// </summary>
    internal Xamarin.Forms.Page CreateSideMenuPage<T>() where T : Xamarin.Forms.Page
    {
      return _container.Resolve<T>();
    }

    /// <summary>
    /// Empty on purpose, so nothing happens when the base class activates or deactivates the
    /// navigation service for this page.
    /// </summary>
    protected override void ActivateNavigationService()
    {
    }

    protected override void DeactivateNavigationService()
    {
    }

    /// <summary>
    /// Exceptions thrown by this event's subscribers are traced with this view model as context
    /// instead of propagating back into the workspace.
    /// </summary>
    private void WorkspaceOnModulesLoaded(object sender, EventArgs eventArgs)
    {
      try
      {
        ModulesLoaded?.Invoke(this, EventArgs.Empty);
      }
      catch (Exception e)
      {
        Xamarin.Forms.Application.Current.Trace("An error has occurred while invoking ModulesLoaded event", e, this);
      }
    }

    #region Event

    public event EventHandler ModulesLoaded;

    #endregion

    #region Event handlers

    /// <summary>
    /// A null option is ignored. Navigation failures are traced instead of thrown because the
    /// handler is async void.
    /// </summary>
    private async void OnNavigateToItemCommandCommandExecute(SideMenuOption item)
    {
      if (item == null) return;
      try
      {
        // The route is the navigation page id followed by the option id, formatted with the "B"
        // specifier and uppercased, so each menu option maps to one route segment.
        await NavigationService.NavigateAsync($"{Lantedor.Mobile.Interfaces.Pages.Navigation.Id}/{item.Id.ToString("B").ToUpper()}", null, false, false);
      }
      catch (Exception ex)
      {
        Xamarin.Forms.Application.Current.Trace("An error has occurred while navigating to selection", ex, this);
      }
    }

    #endregion
    public override async Task OnNavigatedFrom(NavigationParameters parameters)
    {
      await Task.CompletedTask;
    }

    public override async Task OnNavigatedTo(NavigationParameters parameters)
    {
      try
      {
        // Only startup parameters lead anywhere. Their Startup and AutoSignIn values are copied
        // unchanged into the login page parameters.
        if (parameters is Lantedor.Mobile.Interfaces.Pages.Startup.Parameters pageParameters)
        {
          var loginPageParameters = new Lantedor.Mobile.Interfaces.Pages.Login.Parameters
          {
            Startup = pageParameters.Startup,
            AutoSignIn = pageParameters.AutoSignIn
          };
          await NavigationService.NavigateAsync(Lantedor.Mobile.Interfaces.Pages.Login.Id, loginPageParameters, true, true);
        }
      }
      catch (Exception e)
      {
        Xamarin.Forms.Application.Current.Trace("An error has occurred while navigating", e, this);
      }
    }
    /// <summary>
    /// Does nothing and does not call the base implementation, as in OnNavigatedFrom above.
    /// </summary>
    public override async Task InitializeAsync(NavigationParameters parameters)
    {
      await Task.CompletedTask;
    }
  }
}
