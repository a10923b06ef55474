/*
 * Fetches data from a URL asynchronously and returns it as type T.
 */
using System.Threading.Tasks;

namespace Lantedor.Mobile.Core.Services
{
    public interface IHttpsRequestService
    {
        Task<T> GetData<T>(string url);
    }
}
