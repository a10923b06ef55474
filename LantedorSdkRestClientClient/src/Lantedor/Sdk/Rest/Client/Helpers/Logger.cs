using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using System;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Helpers
{
    /// <summary>
    /// Helper class to write to lantedor diagnostics log
    /// </summary>
    public class Logger : IDisposable
    {
        private ISecurityCenterClient _client;
        private string _loggerName;

        /// <summary>
        /// Constructs a new diagnostics logger
        /// </summary>
        /// <param name="client">the session</param>
        /// <param name="parent">the parent type (the says who is reporting the events)</param>
        public Logger(ISecurityCenterClient client, Object parent)
        {
            // The name is the parent's runtime type name, and a null parent throws here.
            _client = client;
            _loggerName = parent.GetType().FullName;
        }

        /// <summary>
        /// After disposal every log call returns a completed task and sends nothing.
        /// </summary>
        public void Dispose()
        {
            _client = null;
        }

        /// <summary>
        /// Logs an event
        /// </summary>
        public Task LogEventAsync(string msg, string details = "")
        {
            return SendTraceAsync("Information", msg, details);
        }

        /// <summary>
        /// Logs a debug messages
        /// </summary>
        public Task LogDebugAsync(string msg, string details = "")
        {
            return SendTraceAsync("Debug", msg, details);
        }

        /// <summary>
        /// Logs a warning
        /// </summary>
        public Task LogWarningAsync(string msg, string details = "")
        {
            return SendTraceAsync("Warning", msg, details);
        }

        /// <summary>
        /// Logs an error event with a message about the exception
        /// </summary>
        public Task LogErrorAsync(string message, Exception ex, [System.Runtime.CompilerServices.CallerMemberName] string methodName = "",
            [System.Runtime.CompilerServices.CallerFilePath] string filePath = "")
        {
            // The caller's file path goes into the message and the exception text into the
            // details.
            return this.LogErrorAsync($"{message} => Exception at {filePath}", $"{ex}\r\n", methodName);
        }

        /// <summary>
        /// Logs an error event with an exception
        /// </summary>
        public Task LogErrorAsync(Exception ex, [System.Runtime.CompilerServices.CallerMemberName] string methodName = "",
            [System.Runtime.CompilerServices.CallerFilePath] string filePath = "")
        {
            return this.LogErrorAsync($"Exception at {filePath}", $"{ex}\r\n", methodName);
        }

        /// <summary>
        /// Logs an error with a custom message
        /// </summary>
        public Task LogErrorAsync(string msg, string details, [System.Runtime.CompilerServices.CallerMemberName] string methodName = "")
        {
            // trying to do this in a RESTy way that works on mono
            // RESTful implies that "ClassName.MethodName()" should be sent to the message and the full details should be sent to details
            String logMessage = "";
            if (!string.IsNullOrEmpty(methodName))
            {
                // Example: "Ns.Worker::Run() failed" for a Ns.Worker parent logging from Run.
                logMessage = _loggerName + "::" + methodName + "() " + msg;
            }
            else
            {
                logMessage = msg;
            }


            return SendTraceAsync("Error", logMessage, details);
        }

        private Task SendTraceAsync(string level, string message, string details)
        {
            // Only exceptions thrown while starting the call are caught; a failure inside the
            // returned task reaches the caller.
            try
            {
                // use the type as the logger name
                if (_client != null)
                {
                    return _client.DiagnosticManager.SendTraceAsync(level, _loggerName, message, details);                    
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            return Task.CompletedTask;
        }
    }
}
