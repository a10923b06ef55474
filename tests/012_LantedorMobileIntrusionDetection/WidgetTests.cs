using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.IntrusionDetection.Components.Widgets.ViewModel;
using Lantedor.Mobile.IntrusionDetection.Services;
using Lantedor.Sdk.Rest.Client.Client;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Tests.MobileCore;
using Lantedor.Workspace.RestWrappers.Entities;
using Lantedor.Workspace.RestWrappers.Enumerations;
using Moq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Lantedor.Tests.IntrusionDetection
{
    public sealed class WidgetTests
    {
        private static readonly Guid AreaId = new Guid("{F0000000-0000-4000-8000-000000000001}");
        private static readonly Guid InputId = new Guid("{10000000-0000-4000-8000-000000000001}");
        private static readonly Guid OutputId = new Guid("{20000000-0000-4000-8000-000000000001}");
        private const string ArmAreaPrivilege = "{D2EF70FF-0708-4572-B0A6-5DF91AC07E85}";

        [Fact]
        public async Task ArmingAnAreaSendsTheArmAndTheWidgetShowsArmedWhenTheChangeArrives()
        {
            var server = new Server(ArmAreaPrivilege);
            var area = server.Load(new IntrusionAreaEntity(), new { Id = AreaId, EntityType = "IntrusionAreas", Name = "Warehouse zone", ArmingState = "Disarmed", AlarmState = "NotInAlarm" });
            var widget = new IntrusionAreaWidgetViewModel(server.Client.Object, null, null, null, null, server.Notifier());
            await widget.SetManagedItem(area, null);
            Assert.Same(widget.ArmAreaCommand, widget.PrimaryAction);

            widget.PrimaryAction.Execute();
            Assert.Contains(server.Requests, request => request.Uri.EndsWith(AreaId + "/ArmZone") && request.Body.Contains("\"Forced\""));
            await server.ChangeAsync(area, new IntrusionAreaEntity(), new { ArmingState = "FullyArmed" });

            Assert.Equal(ArmingStateId.FullyArmed, widget.ArmingStateId);
            Assert.True(widget.IsAreaArmed);
            Assert.False(widget.IsBusy);
        }

        [Fact]
        public async Task BypassingAnInputSendsTheBypassAndTheWidgetShowsItBypassedWhenTheChangeArrives()
        {
            var server = new Server();
            var input = server.Load(new IntrusionInputDeviceEntity(), new { Id = InputId, EntityType = "Devices", DeviceType = "AlarmPanelInput", Name = "Dock door contact", InputState = "Normal", AlarmState = "Normal", BypassedState = "NotBypassed" });
            server.Client.Setup(c => c.GetEntitiesAsync<IIntrusionInputDeviceEntity>(It.IsAny<IEnumerable<Guid>>())).ReturnsAsync(new List<IIntrusionInputDeviceEntity> { input });
            var privileges = Mock.Of<IEntitiesPrivileges>(p => p.ContainsEntity(InputId) && p.HasGrantedPrivilege(InputId, "{29FF7A66-0B39-4F1F-B169-6E7DFC57B10F}"));
            var widget = new InputWidgetViewModel(server.Client.Object, null, null, null, null, server.Notifier());
            await widget.SetManagedItem(input, privileges);

            widget.IsBypassedRequested = true;
            widget.BypassCommand.Execute();
            Assert.Contains(server.Requests, request => request.Uri.EndsWith(InputId + "/BypassInput"));
            await server.ChangeAsync(input, new IntrusionInputDeviceEntity(), new { BypassedState = "Bypassed" });

            Assert.True(widget.IsBypassed);
            Assert.True(widget.IsBypassedRequested);
        }

        [Fact]
        public async Task TriggeringAnOutputSendsTheBehaviourAndTheWidgetShowsTheNewState()
        {
            var server = new Server();
            var output = server.Load(new OutputDeviceEntity(), new { Id = OutputId, EntityType = "Devices", DeviceType = "AlarmPanelOutput", Name = "Gate relay", OutputState = "Off" });
            var active = new OutputBehavior { OutputBehaviorId = new Guid("{00000000-0000-0000-0000-00000000000e}"), Name = "Active" };
            var widget = new OutputWidgetViewModel(server.Client.Object, null, null, null, server.Notifier());
            await widget.SetManagedItem(new IntrusionOutputDeviceEntityWrapper(output, new[] { active }), null);

            widget.TriggerOutputCommand.Execute(active);
            Assert.True(widget.IsBusy);
            Assert.Contains(server.Requests, request => request.Uri.EndsWith(OutputId + "/TriggerOutput") && request.Body.Contains(active.OutputBehaviorId.ToString()));
            await server.ChangeAsync(output, new OutputDeviceEntity(), new { OutputState = "On" });

            Assert.Equal(OutputStateId.On, widget.OutputStateId);
            Assert.False(widget.IsBusy);
        }

        /// <summary>
        /// A client whose REST calls are recorded and answered, and whose entity monitor lets the
        /// test deliver the state changes the server would send.
        /// </summary>
        private sealed class Server
        {
            private readonly Dictionary<Guid, Func<IEntity, IEntity, Task>> _listeners = new Dictionary<Guid, Func<IEntity, IEntity, Task>>();

            public Server(params string[] grantedPrivileges)
            {
                FormsPlatform.Init();
                var rest = new Mock<IRestConnection>();
                rest.Setup(r => r.ExecuteRequestAsync(It.IsAny<string>(), It.IsAny<string>(), It.IsAny<string>(), It.IsAny<CancellationToken?>()))
                    .ReturnsAsync((string uri, string verb, string body, CancellationToken? token) =>
                    {
                        Requests.Add((uri, body ?? string.Empty));
                        return uri.EndsWith("entityPrivileges") ? new RestResponse(HttpStatusCode.OK, false, new JArray(grantedPrivileges).ToString()) : new RestResponse();
                    });
                var monitor = new Mock<IEntityCacheTask>();
                monitor.Setup(m => m.DetectChangeAsync(It.IsAny<Guid>(), It.IsAny<uint>(), It.IsAny<Func<IEntity, IEntity, Task<bool>>>(), It.IsAny<Func<IEntity, IEntity, Task>>()))
                    .Callback<Guid, uint, Func<IEntity, IEntity, Task<bool>>, Func<IEntity, IEntity, Task>>((id, flags, comparer, callback) => _listeners[id] = callback)
                    .ReturnsAsync(Guid.NewGuid());
                Client.Setup(c => c.Rest).Returns(rest.Object);
                Client.Setup(c => c.BuildEntityMonitor(It.IsAny<int>(), It.IsAny<int>(), null)).Returns(monitor.Object);
                Client.Setup(c => c.IdentityClaims).Returns(new SecurityCenterClient.TokenIdentityClaims());
            }

            public Mock<IWorkspaceSecurityCenterClient> Client { get; } = new Mock<IWorkspaceSecurityCenterClient>();

            public List<(string Uri, string Body)> Requests { get; } = new List<(string, string)>();

            public IntrusionEntityStateChangeNotifier Notifier()
            {
                var filter = new IntrusionEntityFilter();
                return new IntrusionEntityStateChangeNotifier(Client.Object, new IntrusionEntityWrapper(filter), filter);
            }

            public T Load<T>(T entity, object fields) where T : Entity
            {
                entity.Load(Client.Object, JObject.FromObject(fields));
                return entity;
            }

            /// <summary>
            /// Sends the entity's new state, its fields changed as given, to whoever listens to it.
            /// </summary>
            public Task ChangeAsync<T>(T before, T after, object changes) where T : Entity
            {
                var fields = before.ToJson();
                fields.Merge(JObject.FromObject(changes));
                return _listeners[before.Id](Load(after, fields), before);
            }
        }
    }
}
