/*
 * Fills two key/value lists from TraceHelper each time the page appears: device information, made
 * of common info followed by display info, and tracer information. Both lists are cleared when the
 * page disappears, so each appearance shows current values without duplicating earlier ones.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Core.Helpers;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Mobile.Application.Pages.ViewModels
{
    public class DiagnosticsSummaryPageViewModel : PageViewModelBase
    {
        public DiagnosticsSummaryPageViewModel(INavigationService navigationService) : base(navigationService) { }

        #region Observable Collections
        public ObservableCollection<BindableKeyValuePair> DeviceDiagnosticInformation { get; } = new ObservableCollection<BindableKeyValuePair>();
        public ObservableCollection<BindableKeyValuePair> TracerDiagnosticInformation { get; } = new ObservableCollection<BindableKeyValuePair>();
        #endregion

        public override void OnDisappearing()
        {
            base.OnDisappearing();

            // Clearing here is what keeps OnAppearing from adding a second copy of every row on
            // the next visit.
            DeviceDiagnosticInformation.Clear();
            TracerDiagnosticInformation.Clear();
        }

        public override void OnAppearing()
        {
            base.OnAppearing();

            // Select is deferred, so each query runs only when ForEach enumerates it. The same
            // variable is then reused for the display-info and tracer-info queries.
            var data = TraceHelper.GetCommonDeviceInfo()
                .Select((pair) => new BindableKeyValuePair(pair.Key, pair.Value));

            data.ForEach(DeviceDiagnosticInformation.Add);
            
            data = TraceHelper.GetDeviceDisplayInfo()
                .Select((pair) => new BindableKeyValuePair(pair.Key, pair.Value));

            data.ForEach(DeviceDiagnosticInformation.Add);

            data = TraceHelper.GetAllTracerInfo()
                .Select((pair) => new BindableKeyValuePair(pair.Key, pair.Value));

            data.ForEach(TracerDiagnosticInformation.Add);
        }
    }
}
