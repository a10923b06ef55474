/*
 * Provides the client's diagnostics surface: connection statistics, enable switches, and events
 * for console command requests, diagnostic messages and executed requests. Its methods register
 * console debug commands, send traces to the server or write them locally, run debug commands, and
 * list or kill service domains and services.
 */
using Lantedor.Sdk.Rest.Client.Client.Args;
using Lantedor.Sdk.Rest.Client.Connection;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface IDiagnosticManager
    {
        #region Properties
        ConnectionStats ConnectionStats { get; }
        bool ConsoleCommandDefaultAnswerEnabled { get; set; }
        bool Enabled { get; set; }
        bool EnableStackTraceDebugging { get; set; }
        #endregion

        #region Events
        event Action<ConsoleCommandRequestReceivedArgs> ConsoleCommandRequestReceived;

        event EventHandler<DiagnosticManager.DiagnosticEventArgs> DiagnosticReceived;

        event EventHandler<RequestExecutedArgs> RequestExecuted;
        #endregion

        #region Methods
        /// <summary>
        /// Registers an async handler under a group and method name, with up to three extra string
        /// parameters that each default to empty.
        /// </summary>
        Task AddConsoleDebugAsyncCommandAsync(DiagnosticManager.AsyncConsoleCommandHandler handler, string group, string method, string param1 = "", string param2 = "", string param3 = "");

        /// <summary>
        /// The same registration for a handler of the synchronous ConsoleCommandHandler type.
        /// </summary>
        Task AddConsoleDebugCommandAsync(DiagnosticManager.ConsoleCommandHandler handler, string group, string method, string param1 = "", string param2 = "", string param3 = "");

        void EnableTraceLevel(string level, bool enable);
        /// <summary>
        /// Takes a logger, a method and any number of string parameters, and returns a string
        /// result.
        /// </summary>
        Task<string> ExecuteDebugCommand(string logger, string method, params string[] param);
        Task<List<DiagnosticManager.ServiceDomain>> GetServiceDomainsAsync();
        Task<List<DiagnosticManager.Service>> GetServicesAsync(string serviceDomainId);
        /// <summary>
        /// Both kill calls return the rest response; a service is named by its domain id together
        /// with its own id.
        /// </summary>
        Task<IRestResponse> KillServiceAsync(string serviceDomainId, string serviceId);
        Task<IRestResponse> KillServiceDomainAsync(string serviceDomainId);

        /// <summary>
        /// SendTraceAsync comes in three forms: with an exception and optional stack printing, with
        /// details text, or with details and a tracer id.
        /// </summary>
        Task SendTraceAsync(string level, string name, string message, Exception ex, bool printStack = true);

        Task SendTraceAsync(string level, string name, string message, string details);

        Task SendTraceAsync(string tracerId, string level, string name, string message, string details);

        /// <summary>
        /// TraceLocal mirrors the three SendTraceAsync forms but returns void instead of a Task.
        /// </summary>
        void TraceLocal(string level, string name, string message, Exception ex, bool printStack = true);

        void TraceLocal(string level, string name, string message, string details);

        void TraceLocal(string tracerId, string level, string name, string message, string details);
        #endregion
    }
}
