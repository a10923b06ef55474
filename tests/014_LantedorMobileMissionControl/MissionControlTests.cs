using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Cache;
using Lantedor.Mobile.Core.Geolocation;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.MissionControl.Data;
using Lantedor.Mobile.MissionControl.Enums;
using Lantedor.Mobile.MissionControl.Models;
using Lantedor.Mobile.MissionControl.Models.Commands;
using Lantedor.Mobile.MissionControl.Pages;
using Lantedor.Mobile.MissionControl.Pages.ViewModels;
using Lantedor.Mobile.MissionControl.Pages.Views;
using Lantedor.Mobile.MissionControl.Services;
using Lantedor.Mobile.MissionControl.Services.Api;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Tests.MobileCore;
using Lantedor.Workspace;
using Lantedor.Workspace.Data;
using Microsoft.Extensions.Caching.Memory;
using Moq;
using Xunit;
using MissionPages = Lantedor.Mobile.MissionControl.Pages.Pages;

namespace Lantedor.Tests.MissionControl
{
    /// <summary>
    /// The incident pages' view models over the incident services, the server's answers and
    /// events played by mocks.
    /// </summary>
    public sealed class MissionControlTests
    {
        private static readonly Guid IncidentId = Guid.NewGuid();
        private readonly Mock<INavigationService> _navigation = new Mock<INavigationService>();
        private readonly Mock<IMCIncidentApiService> _incidentApi = new Mock<IMCIncidentApiService>();

        public MissionControlTests() => FormsPlatform.Init();

        private static Incident NewIncident(Guid typeId, Guid? stepId = null, Guid? procedureId = null) =>
            new Incident(IncidentId, "Fire", typeId, string.Empty, "INC-1", StateGuids.New, Guid.Empty, null,
                DateTime.UtcNow, Guid.Empty, "#FF0000", null, stepId, procedureId, procedureId == null ? null : 1, null);

        private static async Task Until(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
                await Task.Delay(50);
            Assert.True(condition());
        }

        [Fact]
        public async Task TriggeringAnIncidentOfATypeSendsItAndItAppearsInTheLatestActivity()
        {
            var typeId = Guid.NewGuid();
            var receiver = new Mock<IIncidentEventsReceiver>();
            var client = new Mock<IWorkspaceSecurityCenterClient>();
            var activities = new ActivitiesBuilderService(client.Object, Mock.Of<IIncidentStateService>(),
                new InMemoryCache(new MemoryCache(new MemoryCacheOptions())), Mock.Of<IIncidentPriorityService>(),
                Mock.Of<IIncidentProceduresService>(), _incidentApi.Object);
            var latest = new LatestActivityPageViewModel(_navigation.Object, Mock.Of<IIncidentEventsService>(), activities, receiver.Object);
            // The server answers the trigger with the new incident and then sends its creation event.
            _incidentApi.Setup(a => a.SendCommand(It.IsAny<IMCCommandBase>()))
                .ReturnsAsync(NewIncident(typeId))
                .Callback(() => receiver.Raise(r => r.IncidentEventReceived += null, receiver.Object,
                    new IncidentCreatedEvent(IncidentEventType.Created, IncidentId, DateTime.UtcNow, Guid.Empty, null)));
            var trigger = new IncidentTriggerPageViewModel(_navigation.Object, Mock.Of<IAllowedEntityTypeService>(), _incidentApi.Object,
                Mock.Of<IGeolocationService>(), Mock.Of<IToastMessageService>(), client.Object, Mock.Of<IPersistentSettingsService>());
            await trigger.OnNavigatedTo(new MissionPages.IncidentTrigger.Parameters());

            trigger.SelectedIncidentType = new IncidentTypeItem(typeId, "Fire", null, null, false);
            trigger.Comment = "  ";
            trigger.TriggerCommand.Execute();

            await Until(() => latest.ActivityGroups.SelectMany(g => g).Any());
            _incidentApi.Verify(a => a.SendCommand(It.Is<TriggerIncidentCommand>(c => c.IncidentTypeId == typeId && c.Location == null)));
            // A blank comment is not sent.
            _incidentApi.Verify(a => a.SendIncidentCommand(It.IsAny<SpecificIncidentCommand>()), Times.Never);
            Assert.Equal(ActivityType.IncidentCreated, latest.ActivityGroups.SelectMany(g => g).Single().ActivityType);
        }

        [Fact]
        public async Task AProcedureIsWalkedStepByStepWithAChoice()
        {
            Guid procedureId = Guid.NewGuid(), firstStep = Guid.NewGuid(), secondStep = Guid.NewGuid();
            var options = new[] { new ProcedureStepOption(Guid.NewGuid(), "Police"), new ProcedureStepOption(Guid.NewGuid(), "Fire brigade"), new ProcedureStepOption(Guid.NewGuid(), "Ambulance") };
            var procedure = new Procedure(procedureId, 1, new[]
            {
                new ProcedureStep(firstStep, "Call", "Call the services", options, false, false, true),
                new ProcedureStep(secondStep, "Report", "Write the report", new[] { new ProcedureStepOption(ProcedureChoiceGuids.OptionDoneId, "Done") }, false, true),
            });
            var incident = new IncidentItem(NewIncident(Guid.NewGuid(), firstStep, procedureId));
            var provider = new Mock<IIncidentProvider>();
            provider.Setup(p => p.Get(IncidentId)).ReturnsAsync(incident);
            provider.Setup(p => p.Incidents).Returns(new ObservableRangeCollection<IncidentItem> { incident });
            var procedures = new Mock<IIncidentProceduresService>();
            procedures.Setup(p => p.Get(procedureId, 1)).ReturnsAsync(procedure);
            var client = new Mock<IWorkspaceSecurityCenterClient>();
            client.Setup(c => c.IdentityClaims).Returns(new Lantedor.Sdk.Rest.Client.Client.SecurityCenterClient.TokenIdentityClaims { UserId = Guid.NewGuid() });
            var viewModel = new ProceduresPageViewModel(_navigation.Object, procedures.Object, provider.Object, _incidentApi.Object,
                Mock.Of<IPageDialogService>(), client.Object);

            await viewModel.OnNavigatedTo(new MissionPages.Procedures.Parameters(IncidentId));
            Assert.Equal("Call", viewModel.Name);
            Assert.Equal(ProcedureChoiceMode.DoneList, viewModel.ProcedureChoiceMode);
            Assert.False(viewModel.CanConfirmChoice);

            viewModel.SelectOptionCommand.Execute(viewModel.Options[1]);
            viewModel.Comment = "Called at once";
            viewModel.DoneChoiceCommand.Execute();
            await Until(() => _incidentApi.Invocations.Count > 0);
            _incidentApi.Verify(a => a.SendIncidentCommand(It.Is<AnswerProcedureStepCommand>(c =>
                c.IncidentId == IncidentId && c.ActionType == ProcedureStepActionType.Complete && c.OptionId == options[1].Id && c.Comment == "Called at once")));

            // The server moves the incident to its next step, and the page follows.
            incident.CurrentStepId = secondStep;
            await Until(() => viewModel.Name == "Report");
            Assert.Equal(ProcedureChoiceMode.DoneAlone, viewModel.ProcedureChoiceMode);
            Assert.True(viewModel.IsCommentRequired);
        }

        [Fact]
        public async Task AnIncidentIsPlacedOnHoldForTheChosenTime()
        {
            var viewModel = new PlaceOnHoldPageViewModel(_navigation.Object, _incidentApi.Object);
            await viewModel.OnNavigatedTo(new PlaceOnHoldParameters(IncidentId));
            // No time chosen: the command cannot run.
            Assert.False(viewModel.PlaceOnHoldCommand.CanExecute());

            viewModel.SelectedTimeUnit = DurationUnit.Hours;
            viewModel.Value = 2;
            viewModel.PlaceOnHoldCommand.Execute();

            await Until(() => _incidentApi.Invocations.Count > 0);
            _incidentApi.Verify(a => a.SendIncidentCommand(It.Is<PlaceOnHoldCommand>(c => c.IncidentId == IncidentId && c.DelayInSeconds == 7200)));
        }
    }
}
