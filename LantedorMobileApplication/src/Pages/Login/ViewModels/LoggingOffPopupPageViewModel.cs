/*
 * Backs the logging-off popup: on navigation it checks for LoggingOffPopupParameters, logs and
 * navigates back when they are absent, and otherwise completes the caller's TaskCompletion with
 * true from a finally block, so whoever awaits that task resumes even if the guarded work throws.
 */
using System;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using static Lantedor.Mobile.Interfaces.Pages.LoggingOffPopup;
using Lantedor.Mobile.Interfaces.Services;

namespace Lantedor.Mobile.Application.Pages.Login.ViewModels
{
    public sealed class LoggingOffPopupPageViewModel : PageViewModelBase
    {
        #region Fields

        /// <summary>
        /// Export traces if the Logout() takes this amount of time or more, specified in milliseconds
        /// </summary>
        private const int LogoutTraceThresholdInMs = 2000;
        private readonly IEventAggregator _eventAggregator;
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        private TaskCompletionSource<bool> _taskCompletion;

        #endregion

        #region Constructors

        /// <summary>
        /// The navigation service goes to the base class, which exposes it as NavigationService for
        /// the back navigation below.
        /// </summary>
        public LoggingOffPopupPageViewModel(INavigationService navigationService, IWorkspaceSecurityCenterClient scClient, IEventAggregator eventAggregator) : base(navigationService)
        {
            _workspaceSecurityCenterClient = scClient;
            _eventAggregator = eventAggregator;
        }
        #endregion

        #region Methods

        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);

            // A null parameters object also fails this pattern match and takes the go-back path.
            if (!(parameters is LoggingOffPopupParameters loggingOffParameters))
            {
                Console.WriteLine($"{nameof(LoggingOffPopupParameters)} not provided");
                // This path returns before the try, so no TaskCompletion is signaled here.
                await NavigationService.GoBackAsync();
                return;
            }

            try
            {

            }
            catch (Exception ex)
            {
                Console.WriteLine("OnNavigatedTo: loggingoff: Exception");
                throw ex;
            }
            finally
            {
                // TrySetResult returns false instead of throwing if the task was already completed
                // elsewhere.
                loggingOffParameters.TaskCompletion.TrySetResult(true);
            }
        }

        #endregion
    }
}
