/*
 * Shows a server's certificate details and reports whether the user chooses to proceed. It does
 * this by completing the TaskCompletionSource passed in UntrustedServerPageParameters with true
 * for Proceed or false for Cancel. InitializeAsync must receive those parameters before either
 * command runs, because the completion source is set only there. The details toggle is a separate
 * command and never affects the result.
 */
using System;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;

namespace Lantedor.Mobile.Application.Pages.Login.ViewModels
{
    public class UntrustedServerPageViewModel : PageViewModelBase
    {
        private TaskCompletionSource<bool> _taskCompletion;

        private bool _areDetailsVisible;
        private string _certificateDetails;

        public ActionCommand CancelCommand { get; private set; }

        public ActionCommand ProceedCommand { get; private set; }

        public ActionCommand ShowDetailsCommand { get; private set; }

        public bool AreDetailsVisible
        {
            get => _areDetailsVisible;
            set => SetProperty(ref _areDetailsVisible, value);
        }

        public string CertificateDetails
        {
            get => _certificateDetails;
            set => SetProperty(ref _certificateDetails, value);
        }

        public UntrustedServerPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            CreateCommands();
        }

        public override async Task InitializeAsync(NavigationParameters parameters)
        {
            await base.InitializeAsync(parameters);

            // Any other parameter type leaves the completion source null and does not set the
            // title here.
            if (parameters is UntrustedServerPageParameters pageParameters)
            {
                CertificateDetails = pageParameters.CertificateDetails;
                _taskCompletion = pageParameters.TaskCompletion;
                Title = pageParameters.Title;
            }
        }

        private void CreateCommands()
        {
            ProceedCommand = new ActionCommand(ExecuteProceedCommand);
            CancelCommand = new ActionCommand(ExecuteCancelCommand);
            ShowDetailsCommand = new ActionCommand(ExecuteShowDetailsCommand);
        }

        private void ExecuteShowDetailsCommand()
        {
            // Each call flips the flag, so repeated taps alternately show and hide the certificate
            // details.
            AreDetailsVisible = !AreDetailsVisible;
        }

        private void ExecuteCancelCommand()
        {
            // TrySetResult ignores a task that is already completed, so only the first of Proceed
            // or Cancel takes effect.
            _taskCompletion.TrySetResult(false);
        }

        private void ExecuteProceedCommand()
        {
            _taskCompletion.TrySetResult(true);
        }
    }

    /// <summary>
    /// Carries what this page displays. The inherited TaskCompletion is the caller's source for the
    /// proceed-or-cancel answer.
    /// </summary>
    internal sealed class UntrustedServerPageParameters : TaskCompletionNavigationParameters<bool>
    {
        public string CertificateDetails { get; set; }

        public string Title { get; set; }
    }
}
