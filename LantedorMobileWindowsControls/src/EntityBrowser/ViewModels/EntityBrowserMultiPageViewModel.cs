using Lantedor.Mobile.Core.Services;
using static Lantedor.Mobile.Interfaces.Pages;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Data;
using Lantedor.Mobile.Windows.Controls.Services;

namespace Lantedor.Mobile.Windows.Controls.EntityBrowser.ViewModels
{
    /// <summary>
    /// Entity browser viewModel
    /// </summary>
    public abstract class EntityBrowserMultiPageViewModel : AreaViewPageViewModel
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="EntityBrowserMultiPageViewModel"/> ViewModel class.
        /// </summary>
        protected EntityBrowserMultiPageViewModel(
            INavigationService navigationService,
            IWorkspaceSecurityCenterClient scClient,
            IAllowedEntityTypeService allowedEntityTypeService,
            IPersistentSettingsService persistenceSettingsService)
            : base(navigationService, scClient, allowedEntityTypeService, persistenceSettingsService)
        {
        }
        #endregion
    }
}
