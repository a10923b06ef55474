/*
 * Shows a camera for a list of entities and returns success as a bool. Optional last-selected ids,
 * a silent-fail flag and a cancellation token adjust the call.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Mobile.Interfaces.Services
{
    public interface ICameraPresenterService
    {
        Task<bool> ShowCameraFromEntities(IList<Entity> entities, List<Guid> lastSelectedItems = null, bool silentFail = false, CancellationToken cancellationToken = default);
        IReadOnlyList<Type> CameraHolderTypes { get; }
    }
}
