namespace Lantedor.Mobile.Application.Pages.Settings.ViewModels
{
    using Core.Mvvm;
    using Core.Services;
    using Lantedor.Workspace;
    using Resources;

    /// <summary>
    /// The privacy policy view model
    /// </summary>
    public sealed class PrivacyPolicyPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PrivacyPolicyPageViewModel"/> class.
        /// </summary>
        /// <param name="navigationService">The navigation service.</param>
        /// <param name="workspace">The workspace.</param>
        public PrivacyPolicyPageViewModel(INavigationService navigationService, IWorkspace workspace) : base(navigationService)
        {
            // The workspace is exposed as is for the page to bind to.
            this.Workspace = workspace;
            this.Title = ResourcesProvider.GetString("STR_PRIVACY_POLICY");
        }

        public IWorkspace Workspace { get; }
    }
}
