namespace Lantedor.Mobile.Core
{
    /// <summary>
    /// Exposes the tracer that components of this host write to.
    /// </summary>
    public interface IDiagnosticHost
    {
        /// <summary>
        /// Diagnostic Tracer
        /// </summary>
        IDiagnosticTracer DiagnosticTracer { get; }
    }
}
