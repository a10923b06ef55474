/*
 * Backs the page that shows one diagnostic entry: the entry arrives through navigation parameters,
 * and its fields are exposed as read-only properties.
 */
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using System;

namespace Lantedor.Mobile.Application.Pages.ViewModels
{
    public class DiagnosticPageViewModel : PageViewModelBase
    {
        private DiagnosticData _diagnosticData;
        /// <summary>
        /// These properties are computed straight from the stored entry, so none of them raises
        /// change notification on its own.
        /// </summary>
        public string TracerId => _diagnosticData.TracerID;
        public string LogSeverity => _diagnosticData.LogSeverity;
        public DateTime Timestamp => _diagnosticData.Timestamp;
        public string Message => _diagnosticData.Message;
        public string Details => _diagnosticData.Details;

        public DiagnosticPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
        }

        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            try
            {
                await base.OnNavigatedTo(parameters);
                if(parameters is Pages.Diagnostic.Parameters pageParameters)
                {
                    _diagnosticData = pageParameters.DiagnosticData;
                    // Notifications are raised by hand after the entry is replaced, so bindings
                    // re-read every field.
                    RaisePropertyChanged(nameof(TracerId));
                    RaisePropertyChanged(nameof(LogSeverity));
                    RaisePropertyChanged(nameof(Timestamp));
                    RaisePropertyChanged(nameof(Message));
                    RaisePropertyChanged(nameof(Details));
                }
            }
            catch (Exception e)
            {
                // Failures while loading are logged instead of propagating out of navigation.
                Xamarin.Forms.Application.Current.Trace("Unable to view diagnostic", e);
            }
        }
    }
}
