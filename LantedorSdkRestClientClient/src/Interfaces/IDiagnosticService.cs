/*
 * Exposes the diagnostic manager through a get-only property.
 */
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface IDiagnosticService
    {
        IDiagnosticManager DiagnosticManager { get; }
    }
}
