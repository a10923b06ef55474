/*
 * Fetches entities by ID from the client, asking only for the fields that intrusion map views
 * read. The result passes through the intrusion entity wrapper before it is returned.
 */
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.IntrusionDetection.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Lantedor.Mobile.IntrusionDetection.Services
{
    class IntrusionEntityDownloader : IIntrusionEntityDownloader
    {
        private readonly IWorkspaceSecurityCenterClient _scClient;
        private readonly IIntrusionEntityWrapper _intrusionEntityWrapper;

        /// <summary>
        /// Field names sent with each request; the HashSet drops the repeated AlarmState name, so
        /// the array holds seven distinct names.
        /// </summary>
        readonly string[] _requiredFields = (new HashSet<string>
        {
            nameof(IIntrusionAreaEntity.AlarmState),
            nameof(IIntrusionAreaEntity.ArmingState),
            nameof(IDeviceEntity.DeviceType),
            nameof(IOutputDeviceEntity.OutputState),
            nameof(IIntrusionInputDeviceEntity.InputState),
            nameof(IIntrusionAreaEntity.AlarmState),
            nameof(IIntrusionInputDeviceEntity.InputType),
            nameof(IIntrusionInputDeviceEntity.BypassedState)
        }).ToArray();

        public IntrusionEntityDownloader(IWorkspaceSecurityCenterClient scClient, IIntrusionEntityWrapper intrusionEntityWrapper)
        {
            _scClient = scClient;
            _intrusionEntityWrapper = intrusionEntityWrapper;
        }

        public async Task<IEnumerable<IEntity>> GetEntitiesAsync(IEnumerable<Guid> entityIds)
        {
            var entities = await _scClient.GetEntitiesAsync<IEntity>(entityIds, _requiredFields);
            // Callers get the wrapped entities, not the raw ones the client returned.
            return _intrusionEntityWrapper.Wrap(entities);
        }

        public async Task<IEntity> GetEntityAsync(Guid entityId)
        {
            // Reuses the batch call with one ID; FirstOrDefault gives null when nothing comes
            // back.
            return (await GetEntitiesAsync(new []{entityId})).FirstOrDefault();
        }
    }
}
