/*
 * Checks that an entity state change notifier passes a RunningState change to the handler
 * registered for the entity's type. The mocked monitor captures the comparer and change callback
 * that the notifier registers. The test then calls them directly with a door before and after its
 * state changes. The aggregator, subscribed to the notifier, routes by the EntityType value to one
 * of two recording handlers.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Workspace.EntitySynchronization.Criteria;
using Lantedor.Workspace.EntitySynchronization.StateChange;
using Moq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Lantedor.Tests.Workspace
{
    public sealed class EntityStateChangeTests
    {
        [Fact]
        public async Task AStateChangeReachesTheHandlerRegisteredForTheEntityType()
        {
            // Filled by the monitor's callback when the notifier registers, and left null if it
            // never does.
            Func<IEntity, IEntity, Task<bool>> isSame = null;
            Func<IEntity, IEntity, Task> onModified = null;
            var monitor = new Mock<IEntityCacheTask>();
            // Matched only for the 0x400u flags the test listens with. The returned guid is a
            // fresh one.
            monitor.Setup(m => m.DetectChangeAsync(It.IsAny<Guid>(), 0x400u, It.IsAny<Func<IEntity, IEntity, Task<bool>>>(), It.IsAny<Func<IEntity, IEntity, Task>>()))
                .Callback<Guid, uint, Func<IEntity, IEntity, Task<bool>>, Func<IEntity, IEntity, Task>>((id, flags, comparer, callback) => (isSame, onModified) = (comparer, callback))
                .ReturnsAsync(Guid.NewGuid());
            var client = new Mock<IWorkspaceSecurityCenterClient>();
            client.Setup(c => c.BuildEntityMonitor(It.IsAny<int>(), It.IsAny<int>(), null)).Returns(monitor.Object);

            // The criteria name RunningState as the property whose changes count.
            var notifier = new EntityStateChangeNotifier(client.Object, new EntityStateChangeCriteria(new EntityCriteriaBuilder().WithProperty("RunningState").Build()));
            var doors = new RecordingHandler();
            var cameras = new RecordingHandler();
            var aggregator = new TestAggregator(doors, cameras);
            notifier.MeaningfulEntityStateChanged += aggregator.OnStateChange;

            var before = Door("Running");
            await notifier.ListenToAsync(new[] { before }, 0x400u);
            var after = Door("NotRunning");

            // The comparer must treat the doors as different because their RunningState differs.
            Assert.False(await isSame(before, after));
            // The test passes the new door first and the old one second.
            await onModified(after, before);

            Assert.Same(after, Assert.Single(doors.Changes).Entity);
            // Only the property the criteria watch is reported.
            Assert.Equal(new[] { "RunningState" }, doors.Changes[0].Properties);
            // The Cameras handler must not receive a Doors entity.
            Assert.Empty(cameras.Changes);
        }

        private static Entity Door(string runningState)
        {
            var door = new Entity();
            // Both doors share one id and one type and differ only in RunningState.
            door.LoadFields(JObject.FromObject(new { Id = new Guid("{3B9E6C1D-7A24-4F08-95D2-C1E0A8B7F466}"), EntityType = "Doors", RunningState = runningState }));
            return door;
        }

        /// <summary>
        /// Routes changes by the EntityType value, sending Doors to one handler and Cameras to the
        /// other.
        /// </summary>
        private sealed class TestAggregator : EntityStateChangeHandlerAggregator
        {
            public TestAggregator(IEntityStateChangeHandler doors, IEntityStateChangeHandler cameras)
            {
                Register(new EntityCriteriaBuilder().WithPropertyValue("EntityType", "Doors").Build(), doors);
                Register(new EntityCriteriaBuilder().WithPropertyValue("EntityType", "Cameras").Build(), cameras);
            }
        }

        /// <summary>
        /// Records each change it receives, in order.
        /// </summary>
        private sealed class RecordingHandler : IEntityStateChangeHandler
        {
            public List<(IEntity Entity, ISet<string> Properties)> Changes { get; } = new List<(IEntity, ISet<string>)>();

            public void OnEntityStateChange(IEntity entity, ISet<string> propertyChanges) => Changes.Add((entity, propertyChanges));
        }
    }
}
