/*
 * Launches an app from a URI and reports the outcome as a bool.
 */
using System.Threading.Tasks;

namespace Lantedor.Mobile.Core.Services
{
    public interface IAppHandlerService
    {
        Task<bool> LaunchApp(string uri);
    }
}
