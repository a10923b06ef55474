/*
 * Unit tests for CreateMissionViewModel, built over a map-tracking mock declared here and the
 * navigation, mission-tracking and privilege mocks taken from the TestSetup base. xUnit makes a
 * new instance per test, so each test gets its own map-tracking mock from the constructor. One
 * test checks that no drawer refresh is raised without a selected mission. The other checks that
 * navigating in adds the add, update and detach case items.
 */
using System;
using System.Threading.Tasks;
using Lantedor.Mobile.Maps.Interfaces;
using Lantedor.Mobile.MissionControl.ViewModels;
using Prism.Navigation;
using Moq;
using Xunit;

namespace UnitTest.ViewModel
{
    public class BasicMissionViewModelTest : TestSetup
    {
        private Mock<IMapTrackingManager> mapTracking;
        public BasicMissionViewModelTest()
        {
            mapTracking = new Mock<IMapTrackingManager>();
        }

        [Fact]
        public void CreateMissionViewModel_NoSelectedMission_RefreshDrawerOptionListEventNotRaised()
        {
            // The lambda makes every read of SelectedMissionIdentifier return null, which models
            // having no selected mission.
            mapTracking.Setup(x => x.SelectedMissionIdentifier).Returns(() => null);
            var missionViewModel = new CreateMissionViewModel(navigationService: NavigationService.Object,
                                                 mapTracking: mapTracking.Object,
                                                 missionTracking: MissionTracking.Object);

            // Check that event RefreshDrawerOptionList is not raised if selected mission = null;
            Assert.False(missionViewModel.ShouldMonitor(m => m.RefreshDrawerOptionList()));
        }

        [Fact]
        public async Task OnNavigatingTo_IncidentManagementPrivilageNoMission_CustomItemsAddCaseUpdateExists()
        {
            // Any privilege id returns the mock itself, so chained WithHasPrivileges calls keep
            // working on the same mock instead of getting Moq's default value.
            PrivilegeService.Setup(x => x.WithHasPrivileges(It.IsAny<int>())).Returns(PrivilegeService.Object);

            var missionViewModel = new CreateMissionViewModel(navigationService: NavigationService.Object,
                                                 mapTracking: mapTracking.Object,
                                                 missionTracking: MissionTracking.Object);

            var parameters = new NavigationParameters();
            await missionViewModel.OnNavigatingTo(parameters);

            Assert.Contains(missionViewModel.CustomListItem, x => x.ClientEnum == CustomListItemEnum.AddCase);
            Assert.Contains(missionViewModel.CustomListItem, x => x.ClientEnum == CustomListItemEnum.UpdateCase);
            Assert.Contains(missionViewModel.CustomListItem, x => x.ClientEnum == CustomListItemEnum.DetachCase);

        }
      
    }
}
