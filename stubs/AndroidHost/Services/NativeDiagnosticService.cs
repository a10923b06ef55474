// A stand-in for the Android diagnostics on this machine: the machine's name as the model, the
// managed stack, and no screen snapshot to give.
using System;
using System.Threading.Tasks;
using Lantedor.Mobile.Interfaces.Services;

namespace AndroidHost
{
    public sealed class NativeDiagnosticService : INativeDiagnosticService
    {
        public string Model => Environment.MachineName;

        public string GetStackTrace() => Environment.StackTrace;

        public Task<string> RequestSnapshot() => Task.FromResult<string>(null);
    }
}
