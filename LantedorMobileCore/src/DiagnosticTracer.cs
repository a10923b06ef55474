/*
 * Records diagnostics in a bounded in-memory list and notifies listeners of each one. Every Trace
 * and TraceLocal overload funnels into the tracer-id form, which prefixes the caller's type name,
 * appends the entry under a lock and then raises DiagnosticReceived outside the lock. The
 * performance methods time an awaited action and log only when it ran past its limit. They merge
 * the given properties, the elapsed time and properties awaited afterwards into one Information
 * entry. Readers get a copy of the list, so printing never enumerates the live list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;

namespace Lantedor.Mobile.Core
{
    /// <summary>
    /// Keeps the last diagnostics of the application and raises DiagnosticReceived for each one.
    /// </summary>
    public class DiagnosticTracer : IDiagnosticTracer
    {
        /// <summary>
        /// Once the list is full, each new entry drops the oldest one, so the 1001st trace removes
        /// the first.
        /// </summary>
        private const int MaxDiagnostics = 1000;
        private readonly object _lock = new object();

        public event EventHandler<DiagnosticEventArgs> DiagnosticReceived;

        public List<DiagnosticData> LastDiagnostics
        {
            // The copy is taken under the lock, so callers can enumerate it while other threads
            // keep tracing.
            get { lock (_lock) return _lastDiagnostics.ToList(); }
        }
        private readonly List<DiagnosticData> _lastDiagnostics = new List<DiagnosticData>();

        public void Trace(string level, string message, string details, object caller = null, [CallerMemberName] string methodName = "")
            => Trace(DiagnosticEventArgs.UnknownDiagnosticTracerId, level, message, details, caller, methodName);

        public void Trace(string tracerId, string level, string message, string details, object caller = null, [CallerMemberName] string methodName = "")
        {
            // Example: a caller of type Foo with the message "saved" gives the stored message
            // "Foo: saved". A null caller keeps the message unchanged.
            var data = new DiagnosticData(tracerId, level, caller == null ? message : $"{caller.GetType().Name}: {message}", details);
            lock (_lock)
            {
                _lastDiagnostics.Add(data);
                if (_lastDiagnostics.Count > MaxDiagnostics)
                    _lastDiagnostics.RemoveAt(0);
            }
            // The event is raised after the lock is released, so handlers do not hold up other
            // threads that are tracing. Handlers run on the thread that traced.
            DiagnosticReceived?.Invoke(this, new DiagnosticEventArgs(data));
        }

        /// <summary>
        /// The local forms take the same path as Trace, so their entries are stored and raised like
        /// any other.
        /// </summary>
        public void TraceLocal(string level, string message, string details, object caller = null, [CallerMemberName] string methodName = "")
            => Trace(level, message, details, caller, methodName);

        public void TraceLocal(string tracerId, string level, string message, string details, object caller = null, [CallerMemberName] string methodName = "")
            => Trace(tracerId, level, message, details, caller, methodName);

        public void TraceLocal(string message, Exception ex, object caller = null, [CallerMemberName] string methodName = "")
            => Trace(TraceLevels.Error, message, ex, caller, methodName);

        public void Trace(string message, Exception ex, object caller = null, [CallerMemberName] string methodName = "")
            => Trace(TraceLevels.Error, message, ex, caller, methodName);

        /// <summary>
        /// The exception becomes the details through ToString, which keeps its type, message and
        /// stack trace. A null exception leaves the details null.
        /// </summary>
        public void Trace(string level, string message, Exception ex, object caller = null, [CallerMemberName] string methodName = "")
            => Trace(level, message, ex?.ToString(), caller, methodName);

        public void TracePerformance(string title, Dictionary<string, string> properties, Func<bool> condition = null, object caller = null)
        {
            // A false condition drops the entry.
            if (condition != null && !condition())
                return;
            // Properties are flattened into "key: value" pairs joined by commas. For example, A=1
            // and B=2 give "A: 1, B: 2".
            Trace(TraceLevels.Information, title, properties == null ? null : string.Join(", ", properties.Select(p => $"{p.Key}: {p.Value}")), caller);
        }

        public Task<T> TraceActionPerformanceAsync<T, T1, T2, T3, T4, T5, T6>(Func<T1, T2, T3, T4, T5, T6, Task<T>> action, TimeSpan timeLimit, string title, Dictionary<string, string> properties = null, Task<Dictionary<string, string>> postActionProperties = null, Func<bool> condition = null, object caller = null, params object[] parameters)
            => TimeAsync(() => action((T1)parameters[0], (T2)parameters[1], (T3)parameters[2], (T4)parameters[3], (T5)parameters[4], (T6)parameters[5]), timeLimit, title, properties, postActionProperties, condition, caller);

        public Task<T> TraceActionPerformanceAsync<T, T1, T2, T3>(Func<T1, T2, T3, Task<T>> action, TimeSpan timeLimit, string title, Dictionary<string, string> properties = null, Task<Dictionary<string, string>> postActionProperties = null, Func<bool> condition = null, object caller = null, params object[] parameters)
            => TimeAsync(() => action((T1)parameters[0], (T2)parameters[1], (T3)parameters[2]), timeLimit, title, properties, postActionProperties, condition, caller);

        public Task TraceActionPerformanceAsync<T1>(Func<T1, Task> action, TimeSpan timeLimit, string title, Dictionary<string, string> properties = null, Task<Dictionary<string, string>> postActionProperties = null, Func<bool> condition = null, object caller = null, params object[] parameters)
            => TimeAsync(async () => { await action((T1)parameters[0]); return true; }, timeLimit, title, properties, postActionProperties, condition, caller);

        public Task TraceActionPerformanceAsync(Func<Task> action, TimeSpan timeLimit, string title, Dictionary<string, string> properties = null, Task<Dictionary<string, string>> postActionProperties = null, Func<bool> condition = null, object caller = null)
            => TimeAsync(async () => { await action(); return true; }, timeLimit, title, properties, postActionProperties, condition, caller);

        /// <summary>
        /// Runs the action and traces its time when it took longer than the time limit.
        /// </summary>
        private async Task<T> TimeAsync<T>(Func<Task<T>> action, TimeSpan timeLimit, string title, Dictionary<string, string> properties, Task<Dictionary<string, string>> postActionProperties, Func<bool> condition, object caller)
        {
            var watch = Stopwatch.StartNew();
            // If the action throws, the exception passes to the caller and nothing is traced.
            var result = await action();
            watch.Stop();
            // Example: with a 2 s limit, an action taking 3.1 s is traced, and one taking 1.5 s is
            // not, in which case postActionProperties is never awaited.
            if (watch.Elapsed > timeLimit)
            {
                // The properties are copied so the caller's dictionary stays unchanged. Duration
                // is set before the post-action pairs are merged, so a pair with the same key
                // overwrites it.
                var all = new Dictionary<string, string>(properties ?? new Dictionary<string, string>()) { ["Duration"] = watch.Elapsed.ToString() };
                if (postActionProperties != null)
                    foreach (var pair in await postActionProperties)
                        all[pair.Key] = pair.Value;
                // The condition is checked only here, after the action has run and been timed.
                TracePerformance(title, all, condition, caller);
            }
            return result;
        }

        public string PrintLastDiagnosticsAsString()
        {
            var text = new StringBuilder();
            foreach (var data in LastDiagnostics)
                text.AppendLine($"{data.Timestamp.ToLocalTime():O} [{data.LogSeverity}] {data.TracerID}: {data.Message} {data.Details}");
            return text.ToString();
        }
    }
}
