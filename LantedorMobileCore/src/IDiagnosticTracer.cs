using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Services;

namespace Lantedor.Mobile.Core
{
    /// <summary>
    /// Tracer for diagnostics; the level is a free string and not checked here.
    /// </summary>
    public interface IDiagnosticTracer
    {
        /// <summary>
        /// Raised for each diagnostic that is received.
        /// </summary>
        event EventHandler<DiagnosticEventArgs> DiagnosticReceived;

        /// <summary>
        /// Retrieves the trace of diagnostic
        /// </summary>
        List<DiagnosticData> LastDiagnostics { get; }

        /// <summary>
        /// Writes a message
        /// </summary>
        /// <param name="level">Diagnostic trace level</param>
        /// <param name="message">Message to write</param>
        /// <param name="details">Message detail</param>
        /// <param name="caller">The caller.</param>
        /// <param name="methodName">Name of the method.</param>
        void Trace(string level, string message, string details, object caller = null, [CallerMemberName] string methodName = "");

        /// <summary>
        /// Trace a performance information.
        /// </summary>
        /// <param name="title">Action name</param>
        /// <param name="properties">Properties to display</param>
        /// <param name="condition">If true, the diagnostic tracing will occur. Else, nothing will happen.</param>
        /// <param name="caller">Object source</param>
        void TracePerformance(string title, Dictionary<string,string> properties, Func<bool> condition = null, object caller = null);

        /// <summary>
        /// Writes a message for a specific tracer
        /// </summary>
        /// <param name="tracerId">Tracer identifier</param>
        /// <param name="level">Diagnostic trace level</param>
        /// <param name="message">Message to write</param>
        /// <param name="details">Message detail</param>
        /// <param name="caller">The caller.</param>
        /// <param name="methodName">Name of the method.</param>
        void Trace(string tracerId, string level, string message, string details, object caller = null,
            [CallerMemberName] string methodName = "");

        /// <summary>
        /// Trace an information. Show up only if the action failed.
        /// </summary>
        /// <param name="title">Action name</param>
        /// <param name="timeLimit">Time to complete the action</param>
        /// <param name="condition">If true, the diagnostic tracing will occur. Else, nothing will happen.</param>
        /// <param name="properties">Properties to display</param>
        /// <param name="action">Action to execute</param>
        /// <param name="caller">Object source</param>
        /// <typeparam name="T">Input type</typeparam>
        Task<T> TraceActionPerformanceAsync<T,T1,T2,T3,T4,T5,T6>(Func<T1,T2,T3,T4,T5,T6,Task<T>> action, TimeSpan timeLimit, string title, Dictionary<string,string> properties = null, Task<Dictionary<string,string>> postActionProperties = null, Func<bool> condition = null, object caller = null, params object[] parameters);
        /// <summary>
        /// Same as the six-argument form, but for actions taking three inputs that are supplied
        /// through parameters.
        /// </summary>
        Task<T> TraceActionPerformanceAsync<T,T1, T2, T3>(Func<T1, T2, T3, Task<T>> action, TimeSpan timeLimit, string title, Dictionary<string,string> properties = null, Task<Dictionary<string,string>> postActionProperties = null, Func<bool> condition = null, object caller = null, params object[] parameters);
        /// <summary>
        /// For actions that return nothing; only timing and properties are traced.
        /// </summary>
        Task TraceActionPerformanceAsync<T1>(Func<T1, Task> action, TimeSpan timeLimit, string title, Dictionary<string,string> properties = null, Task<Dictionary<string,string>> postActionProperties = null, Func<bool> condition = null, object caller = null, params object[] parameters);
        /// <summary>
        /// For parameterless actions, so there is no parameters array.
        /// </summary>
        Task TraceActionPerformanceAsync(Func<Task> action, TimeSpan timeLimit, string title, Dictionary<string,string> properties = null, Task<Dictionary<string,string>> postActionProperties = null, Func<bool> condition = null, object caller = null);

        /// <summary>
        /// Writes a message
        /// </summary>
        /// <param name="level">Diagnostic trace level</param>
        /// <param name="message">Message to write</param>
        /// <param name="details">Message detail</param>
        /// <param name="caller">The caller.</param>
        /// <param name="methodName">Name of the method.</param>
        void TraceLocal(string level, string message, string details, object caller = null, [CallerMemberName] string methodName = "");

        /// <summary>
        /// Local variant that targets a named tracer, such as DiagnosticTracerId.Map.
        /// </summary>
        void TraceLocal(string tracerId, string level, string message, string details, object caller = null,
            [CallerMemberName] string methodName = "");

        /// <summary>
        /// Writes a error message
        /// </summary>
        /// <param name="message">Message to write</param>
        /// <param name="ex">Exception</param>
        /// <param name="caller">The caller.</param>
        /// <param name="methodName">Name of the method.</param>
        void TraceLocal(string message, Exception ex, object caller = null, [CallerMemberName] string methodName = "");

        /// <summary>
        /// Writes a error message
        /// </summary>
        /// <param name="message">Message to write</param>
        /// <param name="ex">Exception</param>
        /// <param name="caller">The caller.</param>
        /// <param name="methodName">Name of the method.</param>
        void Trace(string message, Exception ex, object caller = null, [CallerMemberName] string methodName = "");

        /// <summary>
        /// Writes a error message
        /// </summary>
        /// <param name="level">Diagnostic trace level</param>
        /// <param name="message">Message to write</param>
        /// <param name="ex">Exception</param>
        /// <param name="caller">The caller.</param>
        /// <param name="methodName">Name of the method.</param>
        void Trace(string level, string message, Exception ex, object caller = null, [CallerMemberName] string methodName = "");

        /// <summary>
        /// Text form of LastDiagnostics.
        /// </summary>
        string PrintLastDiagnosticsAsString();
    }
}
