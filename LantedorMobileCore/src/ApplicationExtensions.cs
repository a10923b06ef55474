/*
 * Extension methods let any Xamarin.Forms Application emit diagnostics without knowing whether it
 * can. Each one tries the application as an IDiagnosticHost. Only when that cast succeeds and the
 * host's DiagnosticTracer is non-null does it forward its arguments unchanged to the tracer method
 * of the same name; otherwise it does nothing or returns default. No state is kept here, so
 * whatever tracer the host exposes at the moment of the call receives it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Prism.Events;
using Xamarin.Forms;

namespace Lantedor.Mobile.Core
{
	/// <summary>
	/// The checks use as and pattern matching, so calling these on a null application, such as an
	/// unset Application.Current, does nothing instead of throwing. That is why HttpsRequestService
	/// can call them without any guard.
	/// </summary>
	public static class ApplicationExtensions
    {
        /// <summary>
        /// Overload choice depends on argument types. Trace("Warning", "msg", "d") lands here, but
        /// a fourth string argument, even one meant as caller, selects the tracerId overload below.
        /// A string converts better to string details than to object caller.
        /// </summary>
        public static void Trace(this Application application, string level, string message, string details = null, object caller = null, [CallerMemberName] string methodName = "")
        {
            // A failed cast yields null, and the ?. chain then skips the call; it is also skipped
            // when the host has no tracer.
            var host = application as IDiagnosticHost;
            host?.DiagnosticTracer?.Trace(level, message, details, caller);
        }

        /// <summary>
        /// Tags the entry with a tracerId. Because details has no default here, a three-string call
        /// never reaches this overload.
        /// </summary>
        public static void Trace(this Application application, string tracerId, string level, string message, string details, object caller = null, [CallerMemberName] string methodName = "")
        {
            var host = application as IDiagnosticHost;
            host?.DiagnosticTracer?.Trace(tracerId, level, message, details, caller);
        }

        /// <summary>
        /// The condition delegate is forwarded without being invoked, so any decision based on it
        /// is made by the tracer; a null condition is passed on as null.
        /// </summary>
        public static void TracePerformance(this Application application, string title, Dictionary<string, string> properties, Func<bool> condition = null, object caller = null, [CallerMemberName] string methodName = "")
        {
            var host = application as IDiagnosticHost;
            host?.DiagnosticTracer?.TracePerformance(title, properties, condition, caller);
        }

        /// <summary>
        /// If the application is a host whose DiagnosticTracer is null, the call returns default(T)
        /// just as it does for a non-host application.
        /// </summary>
        public static async Task<T> TraceActionPerformanceAsync<T, T1, T2, T3, T4, T5, T6>(
            this Application application,
            Func<T1, T2, T3, T4, T5, T6, Task<T>> action,
            TimeSpan timeLimit,
            string title,
            Dictionary<string, string> properties = null,
            Task<Dictionary<string, string>> postActionProperties = null,
            Func<bool> condition = null,
            object caller = null,
            [CallerMemberName] string methodName = "",
            params object[] parameters)
        {
            // When there is no host or no tracer, the action delegate is never invoked, so work
            // placed inside it is skipped rather than run untraced. postActionProperties is
            // forwarded as an unawaited Task, and parameters is passed on as the same array.
            if (application is IDiagnosticHost host && host.DiagnosticTracer != null)
            {
                return await host.DiagnosticTracer?.TraceActionPerformanceAsync(action,
                                                                         timeLimit,
                                                                         title,
                                                                         properties,
                                                                         postActionProperties,
                                                                         condition,
                                                                         caller,
                                                                         parameters);
            }

            // default(T) is null for reference types and zero or false for value types. A caller
            // cannot tell this skip apart from an action that really returned that value.
            return default;
        }

        /// <summary>
        /// Three-argument variant with the same gating: without a tracer the action does not run
        /// and default(T) is returned.
        /// </summary>
        public static async Task<T> TraceActionPerformanceAsync<T, T1, T2, T3>(
            this Application application,
            Func<T1, T2, T3, Task<T>> action,
            TimeSpan timeLimit,
            string title,
            Dictionary<string, string> properties = null,
            Task<Dictionary<string, string>> postActionProperties = null,
            Func<bool> condition = null,
            object caller = null,
            [CallerMemberName] string methodName = "",
            params object[] parameters)
        {
            if (application is IDiagnosticHost host && host.DiagnosticTracer != null)
            {
                return await host.DiagnosticTracer?.TraceActionPerformanceAsync(action,
                                                                         timeLimit,
                                                                         title,
                                                                         properties,
                                                                         postActionProperties,
                                                                         condition,
                                                                         caller,
                                                                         parameters);
            }

            return default;
        }

        /// <summary>
        /// Variant for a one-argument action with no result; when the gate fails, the returned task
        /// completes without invoking the action.
        /// </summary>
        public static async Task TraceActionPerformanceAsync<T1>(this Application application,
                                                                     Func<T1, Task> action,
                                                                     TimeSpan timeLimit,
                                                                     string title,
                                                                     Dictionary<string, string> properties = null,
                                                                     Task<Dictionary<string, string>> postActionProperties = null,
                                                                     Func<bool> condition = null,
                                                                     object caller = null,
                                                                     [CallerMemberName] string methodName = "",
                                                                     params object[] parameters)
        {
            if (application is IDiagnosticHost host && host.DiagnosticTracer != null)
            {
                await host.DiagnosticTracer?.TraceActionPerformanceAsync(action,
                                                                         timeLimit,
                                                                         title,
                                                                         properties,
                                                                         postActionProperties,
                                                                         condition,
                                                                         caller,
                                                                         parameters);
            }
        }

        /// <summary>
        /// Parameterless action variant; it has no params array, so only the tracing arguments are
        /// forwarded.
        /// </summary>
        public static async Task TraceActionPerformanceAsync(this Application application,
                                                                     Func<Task> action,
                                                                     TimeSpan timeLimit,
                                                                     string title,
                                                                     Dictionary<string, string> properties = null,
                                                                     Task<Dictionary<string, string>> postActionProperties = null,
                                                                     Func<bool> condition = null,
                                                                     object caller = null,
                                                                     [CallerMemberName] string methodName = "")
        {
            if (application is IDiagnosticHost host && host.DiagnosticTracer != null)
            {
                await host.DiagnosticTracer?.TraceActionPerformanceAsync(action,
                                                                         timeLimit,
                                                                         title,
                                                                         properties,
                                                                         postActionProperties,
                                                                         condition,
                                                                         caller);
            }
        }

        /// <summary>
        /// Same shape as Trace(level, message, details), but it forwards to the tracer's TraceLocal
        /// and here details is required.
        /// </summary>
        public static void TraceLocal(this Application application, string level, string message, string details, object caller = null, [CallerMemberName] string methodName = "")
        {
            var host = application as IDiagnosticHost;
            host?.DiagnosticTracer?.TraceLocal(level, message, details, caller);
        }

        /// <summary>
        /// Four string arguments select this overload and three select the one above; as with
        /// Trace, a string passed as caller lands here.
        /// </summary>
        public static void TraceLocal(this Application application, string tracerId, string level, string message, string details, object caller = null, [CallerMemberName] string methodName = "")
        {
            var host = application as IDiagnosticHost;
            host?.DiagnosticTracer?.TraceLocal(tracerId, level, message, details, caller);
        }

        /// <summary>
        /// Trace("msg", ex) reaches this overload, while Trace("Error", "msg", ex) reaches the
        /// level-taking overload at the end of the class.
        /// </summary>
        public static void Trace(this Application application, string message, Exception ex, object caller = null, [CallerMemberName] string methodName = "")
        {
            var host = application as IDiagnosticHost;
            host?.DiagnosticTracer?.Trace(message, ex, caller);
        }

        /// <summary>
        /// Exception variant of TraceLocal with no level argument.
        /// </summary>
        public static void TraceLocal(this Application application, string message, Exception ex, object caller = null, [CallerMemberName] string methodName = "")
        {
            var host = application as IDiagnosticHost;
            host?.DiagnosticTracer?.TraceLocal(message, ex, caller);
        }

        /// <summary>
        /// Chosen over the details overload whenever the third argument is typed as Exception.
        /// </summary>
        public static void Trace(this Application application, string level, string message, Exception ex, object caller = null, [CallerMemberName] string methodName = "")
        {
            var host = application as IDiagnosticHost;
            host?.DiagnosticTracer?.Trace(level, message, ex, caller);
        }
    }
}
