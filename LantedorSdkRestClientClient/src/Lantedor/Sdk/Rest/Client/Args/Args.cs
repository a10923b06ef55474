/*
 * Event argument classes for the client. Each takes its values in the constructor and exposes them
 * through get-only properties that cannot be reassigned after the args are built. The LogonState
 * enum feeds LogonStateChangedArgs.
 */
using System;
using System.Net;
using Lantedor.Sdk.Rest.Client.Client.Event;
using Lantedor.Sdk.Rest.Client.Client.Reports;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Args
{
    // The arguments of the client's events.

    /// <summary>The state of the client's session with the server.</summary>
    public enum LogonState
    {
        /// <summary>
        /// Undefined is listed first, so it is the value 0 and the default of any LogonState that
        /// is never set.
        /// </summary>
        Undefined,
        LoggingOn,
        LoggedOn,
        LoggingOff,
        LoggedOff,
        ReloggingOn,
        ReloggedOn,
    }

    public class LogonStateChangedArgs : EventArgs
    {
        public LogonStateChangedArgs(LogonState state)
        {
            State = state;
        }

        public LogonState State { get; }

        /// <summary>
        /// Counts both LoggedOn and ReloggedOn as logged on; every other state, including LoggingOn
        /// and ReloggingOn, gives false. For example, ReloggedOn gives true and LoggingOff gives
        /// false.
        /// </summary>
        public bool LoggedOn => State == LogonState.LoggedOn || State == LogonState.ReloggedOn;
    }

    public class EventReceivedArgs : EventArgs
    {
        public EventReceivedArgs(EventBase @event)
        {
            Event = @event;
        }

        public EventBase Event { get; }
    }

    public class EntityRemovedArgs : EventArgs
    {
        public EntityRemovedArgs(Guid id, string entityType)
        {
            Id = id;
            EntityType = entityType;
        }

        public Guid Id { get; }

        public string EntityType { get; }
    }

    /// <summary>
    /// Adds a uint flags word to the id and type of a removed entity, so code that takes
    /// EntityRemovedArgs also accepts these args through the base type.
    /// </summary>
    public class EntityInvalidatedArgs : EntityRemovedArgs
    {
        public EntityInvalidatedArgs(Guid id, string entityType, uint flags)
            : base(id, entityType)
        {
            Flags = flags;
        }

        public uint Flags { get; }
    }

    public class RequestExecutedArgs : EventArgs
    {
        /// <summary>
        /// Pairs the web request with a call stack held as a plain string.
        /// </summary>
        public RequestExecutedArgs(HttpWebRequest request, string callstack)
        {
            Request = request;
            Callstack = callstack;
        }

        public HttpWebRequest Request { get; }

        public string Callstack { get; }
    }

    public class ConsoleCommandRequestReceivedArgs : EventArgs
    {
        /// <summary>
        /// The request id, group, method name and three string parameters are stored exactly as
        /// given, with no checks.
        /// </summary>
        public ConsoleCommandRequestReceivedArgs(Guid requestId, string group, string method, string param1, string param2, string param3)
        {
            RequestId = requestId;
            Group = group;
            Method = method;
            Param1 = param1;
            Param2 = param2;
            Param3 = param3;
        }

        public Guid RequestId { get; }
        public string Group { get; }
        public string Method { get; }
        public string Param1 { get; }
        public string Param2 { get; }
        public string Param3 { get; }
    }

    public class StreamedResultReceivedArgs : EventArgs
    {
        public StreamedResultReceivedArgs(ReportResult result)
        {
            Result = result;
        }

        public ReportResult Result { get; }
    }

    public class QueryReceivedArgs : EventArgs
    {
        public QueryReceivedArgs(JObject query)
        {
            Query = query;
        }

        public JObject Query { get; }
    }

    public class RequestReceivedArgs : EventArgs
    {
        /// <summary>
        /// Keeps the request JSON with its id and the Guids of the user and application it came
        /// from.
        /// </summary>
        public RequestReceivedArgs(Guid id, JObject request, Guid sourceUser, Guid sourceApplication)
        {
            Id = id;
            Request = request;
            SourceUser = sourceUser;
            SourceApplication = sourceApplication;
        }

        public Guid Id { get; }
        public JObject Request { get; }
        public Guid SourceUser { get; }
        public Guid SourceApplication { get; }
    }

    /// <summary>
    /// Holds the action as raw JSON, the form that ActionBase and its subclasses are read from.
    /// </summary>
    public class ActionReceivedArgs : EventArgs
    {
        public ActionReceivedArgs(JObject action)
        {
            Action = action;
        }

        public JObject Action { get; }
    }
}
