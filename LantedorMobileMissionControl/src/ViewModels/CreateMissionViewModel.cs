using System.Threading.Tasks;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Maps.Interfaces;
using Lantedor.Mobile.MissionControl.Services;
using INavigationParameters = Prism.Navigation.INavigationParameters;

namespace Lantedor.Mobile.MissionControl.ViewModels
{
    /// <summary>
    /// Creating a mission: the drawer's option list holds the case actions the user's privileges
    /// allow, and follows the mission the map tracks.
    /// </summary>
    public sealed class CreateMissionViewModel : PageViewModelBase
    {
        /// <summary>
        /// The privilege the case actions need.
        /// </summary>
        private const int IncidentManagementPrivilege = 1;
        private readonly IMapTrackingManager _mapTracking;

        public ObservableRangeCollection<CustomListItem> CustomListItem { get; } = new ObservableRangeCollection<CustomListItem>();

        public CreateMissionViewModel(INavigationService navigationService, IMapTrackingManager mapTracking, IMissionTrackingManager missionTracking)
            : base(navigationService)
        {
            _mapTracking = mapTracking;
        }

        public Task OnNavigatingTo(INavigationParameters parameters)
        {
            FillDrawerOptionList();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Builds the drawer's option list again for the mission the map tracks; with none there is
        /// nothing to refresh.
        /// </summary>
        public void RefreshDrawerOptionList()
        {
            if (_mapTracking.SelectedMissionIdentifier == null)
                return;
            FillDrawerOptionList();
            RaisePropertyChanged(nameof(CustomListItem));
        }

        private void FillDrawerOptionList()
        {
            CustomListItem.Clear();
            if (Xamarin.Forms.DependencyService.Get<IPrivilegeService>()?.WithHasPrivileges(IncidentManagementPrivilege) != null)
            {
                CustomListItem.AddRange(new[]
                {
                    new CustomListItem(CustomListItemEnum.AddCase),
                    new CustomListItem(CustomListItemEnum.UpdateCase),
                    new CustomListItem(CustomListItemEnum.DetachCase),
                });
            }
        }
    }
}
