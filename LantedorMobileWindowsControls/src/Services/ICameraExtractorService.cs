/*
 * Turns a sequence of entities into camera entities asynchronously; the cancellation token
 * defaults to CancellationToken.None.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Mobile.Windows.Controls.Services
{
    public interface ICameraExtractorService
    {
        Task<IEnumerable<ICameraEntity>> ExtractCamerasAsync(IEnumerable<IEntity> entities, CancellationToken cancellationToken = default);
    }
}
