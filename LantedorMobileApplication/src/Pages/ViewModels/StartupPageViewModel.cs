/*
 * Shows a busy startup page that forwards to the login page, passing on the Startup and AutoSignIn
 * values from its own parameters. A 10-second timer started on arrival shows a diagnostics button
 * if the page is still present when it fires. Leaving the page stops the timer and clears the busy
 * state.
 */
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using System;
using System.Threading.Tasks;
using System.Timers;
using Xamarin.Forms;

namespace Lantedor.Mobile.Application.Pages.ViewModels
{
    public class StartupPageViewModel : PageViewModelBase
    {
        public bool ShowDiagnosticsButton
        {
            get => _showDiagnosticsButton;
            set => SetProperty(ref _showDiagnosticsButton, value);
        }
        public ActionCommand ShowDiagnosticsCommand { get; }

        /// <summary>
        /// 10000 ms; started on each arrival and stopped either when it fires or on navigation
        /// away, so it fires at most once per visit.
        /// </summary>
        private System.Timers.Timer _timer = new System.Timers.Timer(10000);
        private bool _showDiagnosticsButton = false;
        
        public StartupPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {

            ShowDiagnosticsCommand = new ActionCommand(ShowDiagnosticsCommandExecute);

            _timer.Elapsed += OnTimerElapsed;
        }

        public override async Task OnNavigatedFrom(NavigationParameters parameters)
        {
            await base.OnNavigatedFrom(parameters);
            this.IsBusy = false;
            _timer.Stop();
        }

        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            try
            {
                await base.OnNavigatedTo(parameters);
                this.IsBusy = true;;

                _timer.Start();
            
                // Login navigation happens only for Startup parameters; with any other parameters
                // the page stays busy and only the timer runs.
                if (parameters is Interfaces.Pages.Startup.Parameters pageParameters)
                {
                    var loginPageParameters = new Interfaces.Pages.Login.Parameters()
                    {
                        Startup = pageParameters.Startup,
                        AutoSignIn = pageParameters.AutoSignIn
                    };
                    await NavigationService.NavigateAsync(Interfaces.Pages.Login.Id, loginPageParameters, true);
                }
               
            }
            catch (Exception e)
            {
                // Failures after the timer has started leave it running, so the diagnostics button
                // can still appear.
                Xamarin.Forms.Application.Current.Trace("An error has occurred while navigating", e, this);
            }
        }

        private void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            ShowDiagnosticsButton = true;
            // Stopping here makes the timer one-shot, even though System.Timers.Timer repeats by
            // default.
            _timer.Stop();
        }

        private async void ShowDiagnosticsCommandExecute()
        {
            await NavigationService.NavigateAsync(Pages.MainDiagnosticsPage.Id);
        }
    }
}
