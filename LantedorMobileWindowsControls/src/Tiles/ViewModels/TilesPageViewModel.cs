/*
 * Tiles page view model that adds nothing of its own. It hands its four services straight to
 * AreaViewPageViewModel and inherits that class's behaviour unchanged.
 */
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Windows.Controls.EntityBrowser.ViewModels;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Services;

namespace Lantedor.Mobile.Windows.Controls.Tiles.ViewModels
{
  class TilesPageViewModel : AreaViewPageViewModel
  {
    public TilesPageViewModel(INavigationService navigationService, IWorkspaceSecurityCenterClient scClient, IAllowedEntityTypeService allowedEntityTypeService, IPersistentSettingsService persistenceSettingsService)
        : base(navigationService, scClient, allowedEntityTypeService, persistenceSettingsService)
    {
    }
  }
}
