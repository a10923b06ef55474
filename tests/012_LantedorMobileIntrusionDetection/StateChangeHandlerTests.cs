using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.IntrusionDetection.Interfaces.Services;
using Lantedor.Mobile.IntrusionDetection.Services;
using Lantedor.Mobile.IntrusionDetection.Services.StateChangeHandlers;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Workspace.Events;
using Lantedor.Workspace.RestWrappers.Enumerations;
using Moq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Lantedor.Tests.IntrusionDetection
{
    public sealed class StateChangeHandlerTests
    {
        private static readonly Guid InputId = new Guid("{6A0E2C4B-1D3F-4B57-8C9A-2E4F6A8B0C11}");

        [Fact]
        public async Task AnInputsBypassChangeIsPublishedAsInputUiDataForThatInput()
        {
            Func<IEntity, IEntity, Task> onModified = null;
            var monitor = new Mock<IEntityCacheTask>();
            monitor.Setup(m => m.DetectChangeAsync(InputId, IntrusionEntityStateChangeNotifier.IntrusionInputDeviceValidFlags, It.IsAny<Func<IEntity, IEntity, Task<bool>>>(), It.IsAny<Func<IEntity, IEntity, Task>>()))
                .Callback<Guid, uint, Func<IEntity, IEntity, Task<bool>>, Func<IEntity, IEntity, Task>>((id, flags, comparer, callback) => onModified = callback)
                .ReturnsAsync(Guid.NewGuid());
            var client = new Mock<IWorkspaceSecurityCenterClient>();
            client.Setup(c => c.BuildEntityMonitor(It.IsAny<int>(), It.IsAny<int>(), null)).Returns(monitor.Object);
            var before = Input("NotBypassed");
            client.Setup(c => c.GetEntitiesAsync<IEntity>(It.IsAny<IEnumerable<Guid>>(), It.IsAny<string[]>())).ReturnsAsync(new List<IEntity> { before });

            var filter = new IntrusionEntityFilter();
            var wrapper = new IntrusionEntityWrapper(filter);
            var updater = new Mock<IIntrusionEntityMapObjectViewUpdater>();
            var events = new EventAggregator();
            StateUiPayload published = null;
            events.GetEvent<StateUiUpdateEvent>().Subscribe(payload => published = payload);
            var synchronizer = new IntrusionDetectionMapObjectViewSynchronizer(client.Object, new EntityMapObjectTracker(),
                new IntrusionEntityStateChangeNotifier(client.Object, wrapper, filter),
                new IntrusionEntityStateChangeHandlerAggregator(new IntrusionEventPublisher(events), filter, updater.Object),
                new IntrusionEntityDownloader(client.Object, wrapper));

            await synchronizer.KeepTrackOfAsync(Mock.Of<IMapObject>(m => m.Link == InputId && m.GuidValue == Guid.NewGuid()));
            await onModified(Input("Bypassed"), before);

            Assert.Equal(InputId, published.Identifier);
            var view = Mock.Of<IMapObjectView>();
            Assert.IsType<IntrusionInputDeviceEntityUIData>(published.Data).ApplyToAffectedViews(new[] { view });
            updater.Verify(u => u.SetBypassFromBypassState(view, "Bypassed"));
            updater.Verify(u => u.SetTintColorFromStateId<InputStateId>(It.IsAny<IMapObjectView>(), It.IsAny<string>()), Times.Never);
        }

        private static Entity Input(string bypassedState)
        {
            var input = new Entity();
            input.LoadFields(JObject.FromObject(new { Id = InputId, EntityType = "Devices", DeviceType = "AlarmPanelInput", InputState = "Normal", AlarmState = "Normal", BypassedState = bypassedState }));
            return input;
        }
    }
}
