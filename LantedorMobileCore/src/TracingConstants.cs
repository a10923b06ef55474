namespace Lantedor.Mobile.Core
{
    /// <summary>
    /// Contains the various constants for tracing service
    /// </summary>
    public static class TracingConstants
    {
        /// <summary>
        /// Trace from native requests
        /// </summary>
        public const string TraceFromNativeRequested = nameof(TraceFromNativeRequested);
    }
}
