/*
 * Platform diagnostics: device model, current stack trace text and an asynchronous snapshot
 * string.
 */
using System.Threading.Tasks;

namespace Lantedor.Mobile.Interfaces.Services
{
    public interface INativeDiagnosticService
    {
        string Model { get; }
        string GetStackTrace();
        Task<string> RequestSnapshot();
    }
}
