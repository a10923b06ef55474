using Lantedor.Sdk.Rest.Client.Client.Args;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client
{
	/// <summary>
	/// Manages diagnostics: traces, console debug commands and service domains.
	/// </summary>
	public class DiagnosticManager : Interfaces.IDiagnosticManager
	{
		/// <summary>
		/// DiagnosticEventArgs
		/// </summary>
		public class DiagnosticEventArgs : EventArgs
		{
			/// <summary>
			/// The diagnostic entity tracer id when the logger is unknown.
			/// </summary>
			public const string UnknownDiagnosticTracerId = "Unknown";

			/// <summary>
			/// Gets the name of the logseverity.
			/// </summary>
			/// <value>
			/// The name of the logseverity.
			/// </value>
			public string LogSeverity { get; }

			/// <summary>
			/// Gets the name.
			/// </summary>
			/// <value>
			/// The name.
			/// </value>
			public string Name { get; }

			/// <summary>
			/// Gets the message.
			/// </summary>
			/// <value>
			/// The message.
			/// </value>
			public string Message { get; }

			/// <summary>
			/// Gets the details.
			/// </summary>
			/// <value>
			/// The details.
			/// </value>
			public string Details { get; }

			public string TracerID { get; }

			/// <summary>
			/// Initializes a new instance of the <see cref="DiagnosticEventArgs"/> class.
			/// </summary>
			/// <param name="tracerId">The tracer id.</param>
			/// <param name="logSeverity">Name of the logseverity.</param>
			/// <param name="name">The name.</param>
			/// <param name="message">The message.</param>
			/// <param name="details">The details.</param>
			public DiagnosticEventArgs(string tracerId, string logSeverity, string name, string message, string details)
			{
				this.TracerID = tracerId;
				this.LogSeverity = logSeverity;
				this.Name = name;
				this.Message = message;
				this.Details = details;
			}
		}

		/// <summary>
		/// Raised when new logs are received by the connector.
		/// </summary>
		public event EventHandler<DiagnosticEventArgs> DiagnosticReceived;

		/// <summary>
		/// ServiceDomain
		/// </summary>
		public class ServiceDomain
		{
			/// <summary>
			/// Gets the identifier.
			/// </summary>
			/// <value>
			/// The identifier.
			/// </value>
			public string ServiceDomainId { get; private set; }

			/// <summary>
			/// Gets the process identifier.
			/// </summary>
			/// <value>
			/// The process identifier.
			/// </value>
			public int ProcessId { get; private set; }

			/// <summary>
			/// Gets the loadingstrategy.
			/// </summary>
			/// <value>
			/// The loadingstrategy.
			/// </value>
			public string LoadingStrategy { get; private set; }

			/// <summary>
			/// Initializes a new instance of the <see cref="ServiceDomain"/> class.
			/// </summary>
			/// <param name="serviceDomainId">The service domain identifier.</param>
			/// <param name="processId">The process identifier.</param>
			/// <param name="loadingStrategy">The loadingstrategy.</param>
			public ServiceDomain(string serviceDomainId, int processId, string loadingStrategy)
			{
				this.ServiceDomainId = serviceDomainId;
				this.ProcessId = processId;
				this.LoadingStrategy = loadingStrategy;
			}
		}

		/// <summary>
		/// Service
		/// </summary>
		public class Service
		{
			/// <summary>
			/// Gets the service identifier.
			/// </summary>
			/// <value>
			/// The service identifier.
			/// </value>
			public string ServiceId { get; private set; }

			/// <summary>
			/// Gets the service type.
			/// </summary>
			/// <value>
			/// The service type.
			/// </value>
			public string ServiceType { get; private set; }

			/// <summary>
			/// Initializes a new instance of the <see cref="Service"/> class.
			/// </summary>
			/// <param name="serviceId">The service identifier.</param>
			/// <param name="serviceType">Type of the service.</param>
			public Service(string serviceId, string serviceType)
			{
				this.ServiceId = serviceId;
				this.ServiceType = serviceType;
			}
		}

		/// <summary>
		/// Defines the method of a console command handler.
		/// </summary>
		/// <param name="group">The group.</param>
		/// <param name="method">The method.</param>
		/// <param name="param1">The parameter1.</param>
		/// <param name="param2">The parameter2.</param>
		/// <param name="param3">The parameter3.</param>
		/// <returns></returns>
		public delegate string ConsoleCommandHandler(string group, string method, string param1, string param2, string param3);

		/// <summary>
		/// Raised when console debug request are made from Config Tool.
		/// </summary>
		public event System.Action<ConsoleCommandRequestReceivedArgs> ConsoleCommandRequestReceived;

		/// <summary>
		/// Gets the connection statistics.
		/// </summary>
		public ConnectionStats ConnectionStats
		{
			get
			{
				// Returns fresh, empty statistics while there is no Rest connection, never null.
				return _client.Rest != null ? _client.Rest.ConnectionStats : new ConnectionStats();
			}
		}

		/// <summary>
		/// Gets or sets if default OK is sended or not
		/// </summary>
		public bool ConsoleCommandDefaultAnswerEnabled { get; set; }

		/// <summary>
		/// Defines the method of a console command handler.
		/// </summary>
		/// <param name="group">The group.</param>
		/// <param name="method">The method.</param>
		/// <param name="param1">The parameter1.</param>
		/// <param name="param2">The parameter2.</param>
		/// <param name="param3">The parameter3.</param>
		/// <returns></returns>
		public delegate Task<string> AsyncConsoleCommandHandler(string group, string method, string param1, string param2, string param3);

		/// <summary>
		/// Gets or sets if we need to print stack Trace in debug CallStack
		/// </summary>
		public bool EnableStackTraceDebugging
		{
			get
			{
				return this._stackTraceDebugging;
			}
			// The value is kept in a field so a connection made later gets it in
			// NewConnectionCreated.
			set
			{
				this._stackTraceDebugging = value;
				if (this._client.Rest != null)
				{
					this._client.Rest.GenerateCallStackInfo = value;
				}
			}
		}

		/// <summary>
		/// Raised when a request has been executed.
		/// </summary>
		public event System.EventHandler<RequestExecutedArgs> RequestExecuted;

		private SecurityCenterClient _client;
		private Dictionary<string, ConsoleCommandHandler> _handlers = new Dictionary<string, ConsoleCommandHandler>();
		private Dictionary<string, AsyncConsoleCommandHandler> _asyncHandlers = new Dictionary<string, AsyncConsoleCommandHandler>();
		private Dictionary<string, bool> _enabledLevel = new Dictionary<string, bool>();

		/// <summary>
		/// Gets or sets if we need to print stack Trace in debug CallStack
		/// </summary>
		private bool _stackTraceDebugging = false;

		/// <summary>
		/// Returns true if the tracing is enabled, otherwise false.
		/// </summary>
		public bool Enabled { get; set; } = true;

		/// <summary>
		/// Initializes a new instance of the <see cref="DiagnosticManager"/> class.
		/// </summary>
		/// <param name="client">The client.</param>
		internal DiagnosticManager(SecurityCenterClient client)
		{
			this.ConsoleCommandDefaultAnswerEnabled = true;
			this._client = client;

			// Only these six levels exist; EnableTraceLevel ignores any other name.
			this._enabledLevel.Add("Debug", true);
			this._enabledLevel.Add("Error", true);
			this._enabledLevel.Add("Fatal", true);
			this._enabledLevel.Add("Information", true);
			this._enabledLevel.Add("Performance", true);
			this._enabledLevel.Add("Warning", true);
		}

		/// <summary>
		/// Enables the specified trace level.
		/// </summary>
		/// <param name="level">The level Debug|Error|Fatal|Information|Performance|Warning.</param>
		/// <param name="enable">if set to <c>true</c> [enable].</param>
		public virtual void EnableTraceLevel(string level, bool enable)
		{
			// Unknown level names are ignored silently rather than added.
			if (this._enabledLevel.ContainsKey(level))
			{
				this._enabledLevel[level] = enable;
			}
		}

		/// <summary>
		/// Sends a trace from the client.
		/// </summary>
		/// <param name="tracerId">The tracer id : Sdk, Modules etc.</param>
		/// <param name="level">The log severity: Debug|Error|Fatal|Information|Performance|Warning.</param>
		/// <param name="name">The name.</param>
		/// <param name="message">The message.</param>
		/// <param name="ex">The exception associated to the error.</param>
		/// <param name="printStack">if set to <c>true</c> [print stack].</param>
		/// <returns></returns>
		public virtual Task SendTraceAsync(string tracerId, string level, string name, string message, Exception ex, bool printStack = true)
		{
			Console.WriteLine(message + ":");
			Console.WriteLine(ex);
			string format;
			string details;
			FormatOutputData(message, ex, printStack, out format, out details);
			return SendTraceAsync(tracerId, "Error", name, format, details);
		}
		/// <summary>
		/// Sends a trace from the client.
		/// </summary>
		/// <param name="level">The log severity: Debug|Error|Fatal|Information|Performance|Warning.</param>
		/// <param name="name">The name.</param>
		/// <param name="message">The message.</param>
		/// <param name="ex">The exception associated to the error.</param>
		/// <param name="printStack">if set to <c>true</c> [print stack].</param>
		/// <returns></returns>
		public virtual Task SendTraceAsync(string level, string name, string message, Exception ex, bool printStack = true)
		{
			return SendTraceAsync(DiagnosticEventArgs.UnknownDiagnosticTracerId, level, name, message, ex, printStack);
		}

		/// <summary>
		/// Sends a trace from the client.
		/// </summary>
		/// <param name="level">The log severity: Debug|Error|Fatal|Information|Performance|Warning.</param>
		/// <param name="name">The name.</param>
		/// <param name="message">The message.</param>
		/// <param name="details">The details.</param>
		/// <returns></returns>
		public virtual async Task SendTraceAsync(string level, string name, string message, string details)
		{
			await SendTraceAsync(DiagnosticEventArgs.UnknownDiagnosticTracerId, level, name, message, details);
		}

		/// <summary>
		/// Sends a trace from the client.
		/// </summary>
		/// <param name="tracerId">The tracer id.</param>
		/// <param name="level">The log severity: Debug|Error|Fatal|Information|Performance|Warning.</param>
		/// <param name="name">The name.</param>
		/// <param name="message">The message.</param>
		/// <param name="details">The details.</param>
		/// <returns></returns>
		public virtual async Task SendTraceAsync(string tracerId, string level, string name, string message, string details)
		{
			// Raised locally even when Enabled is false or the client is not logged on; only the
			// server send depends on those.
			TraceLocal(tracerId, level, name, message, details);

			if (!this.Enabled)
			{
				return;
			}

			if (level != null && this._enabledLevel.TryGetValue(level, out bool levelEnabled) && !levelEnabled)
			{
				return;
			}

			if (this._client.Rest != null && this._client.IsLoggedOn)
			{
				try
				{
					JObject body = new JObject();
					body.Add("Level", level);
					body.Add("Name", name);
					body.Add("Message", message);
					// A null detail is sent as an empty string so the body always has the field.
					body.Add("Details", (details == null) ? "" : details);

					// This massage will arrive in the core as it is sent from the local authenticated client.
					await this._client.Rest.ExecuteRequestAsync("/v2/Traces", "POST", body.ToString()).ConfigureAwait(false);
				}
				catch (Exception)
				{
					// In case of problem do not care. There is no important reason to alert the client about our wrong attempt of 
					// debugging/tracing.
				}
			}
		}

		/// <summary>
		/// Trace locally with <see cref="DiagnosticManager.DiagnosticReceived"/> event.
		/// </summary>
		/// <param name="level">The log severity: Debug|Error|Fatal|Information|Performance|Warning.</param>
		/// <param name="name">The name.</param>
		/// <param name="message">The message.</param>
		/// <param name="ex">The exception associated to the error.</param>
		/// <param name="printStack">if set to <c>true</c> [print stack].</param>
		public void TraceLocal(string level, string name, string message, Exception ex, bool printStack = true)
		{
			string messageData, messageDetails;
			FormatOutputData(message, ex, printStack, out messageData, out messageDetails);
			TraceLocal(level, name, messageData, messageDetails);
		}

		/// <summary>
		/// Trace locally with <see cref="DiagnosticManager.DiagnosticReceived"/> event.
		/// </summary>
		/// <param name="tracerId">The logger id that generated the diagnostic.</param>
		/// <param name="level">The log severity: Debug|Error|Fatal|Information|Performance|Warning</param>
		/// <param name="name">The name.</param>
		/// <param name="message">The message.</param>
		/// <param name="details">The details.</param>
		public void TraceLocal(string tracerId, string level, string name, string message, string details)
		{
			// Throws NullReferenceException when message is null, before DiagnosticReceived is
			// raised.
			Console.WriteLine(message.Trim('\n').Trim('\r') + ":" + details);
			DiagnosticReceived?.Invoke(this, new DiagnosticEventArgs(tracerId, level, name, message, details));
		}

		/// <summary>
		/// Trace locally with <see cref="DiagnosticManager.DiagnosticReceived"/> event.
		/// </summary>
		/// <param name="level">The log severity: Debug|Error|Fatal|Information|Performance|Warning</param>
		/// <param name="name">The name.</param>
		/// <param name="message">The message.</param>
		/// <param name="details">The details.</param>
		public void TraceLocal(string level, string name, string message, string details)
		{
			this.TraceLocal(DiagnosticEventArgs.UnknownDiagnosticTracerId, level, name, message, details);
		}

		/// <summary>
		/// Adds a new console debug command to the config tool.
		/// </summary>
		/// <param name="handler">The handler that will be triggered when the command is called from the config tool.</param>
		/// <param name="group">The group of the command.</param>
		/// <param name="method">The method name of the command.</param>
		/// <param name="param1">The first parameter of the command.</param>
		/// <param name="param2">The second parameter of the command.</param>
		/// <param name="param3">The third parameter of the command.</param>
		public virtual Task AddConsoleDebugCommandAsync(ConsoleCommandHandler handler, string group, string method,
															   string param1 = "",
															   string param2 = "",
															   string param3 = "")
		{
			// The key joins group and method with a space, so group "a b" with method "c" and
			// group "a" with method "b c" both give "a b c" and replace each other.
			string key = group + " " + method;

			lock (this._handlers)
			{
				// Registering the same group and method again replaces the earlier handler instead
				// of throwing.
				if (this._handlers.ContainsKey(key))
				{
					this._handlers.Remove(key);
				}
				this._handlers.Add(key, handler);
			}

			// Handlers are kept only locally; the server registration is what makes the command
			// appear for callers. Throws if Rest is null.
			return this._client.Rest.AddConsoleDebugCommand(group, method, param1, param2, param3);
		}

		/// <summary>
		/// Adds a new console debug command to the config tool.
		/// </summary>
		/// <param name="handler">The handler that will be triggered when the command is called from the config tool.</param>
		/// <param name="group">The group of the command.</param>
		/// <param name="method">The method name of the command.</param>
		/// <param name="param1">The first parameter of the command.</param>
		/// <param name="param2">The second parameter of the command.</param>
		/// <param name="param3">The third parameter of the command.</param>
		public virtual Task AddConsoleDebugAsyncCommandAsync(AsyncConsoleCommandHandler handler, string group, string method,
															   string param1 = "",
															   string param2 = "",
															   string param3 = "")
		{
			string key = group + " " + method;

			lock (this._asyncHandlers)
			{
				if (this._asyncHandlers.ContainsKey(key))
				{
					this._asyncHandlers.Remove(key);
				}
				this._asyncHandlers.Add(key, handler);
			}

			return this._client.Rest.AddConsoleDebugCommand(group, method, param1, param2, param3);
		}

		/// <summary>
		/// Executes the debug command.
		/// </summary>
		/// <param name="logger">The logger.</param>
		/// <param name="method">The method.</param>
		/// <param name="param">The parameters.</param>
		/// <returns>Result of the command execution.</returns>
		public virtual async Task<string> ExecuteDebugCommand(string logger, string method, params string[] param)
		{
			JObject body = new JObject();
			body.Add("logger", logger);
			body.Add("command", method);

			JArray parameters = new JArray();

			if (param != null)
			{
				for (int i = 0; i < param.Length; i++)
				{
					JObject zeParam = new JObject();
					zeParam.Add("index", i);
					zeParam.Add("name", string.Format("param{0}", i));
					zeParam.Add("type", "System.String");
					zeParam.Add("value", param[i]);
					parameters.Add(zeParam);
				}
			}

			body.Add("parameters", parameters);

			IRestResponse response = await this._client.Rest.ExecuteRequestAsync("/v2/DebugCommand", "POST", body.ToString()).ConfigureAwait(false);
			return response.GetFieldFromResponse<string>("result");
		}

		/// <summary>
		/// Gets the service domains.
		/// </summary>
		/// <returns>A list of service domains</returns>
		public virtual async Task<List<ServiceDomain>> GetServiceDomainsAsync()
		{
			List<ServiceDomain> result = new List<ServiceDomain>();
			IRestResponse response = await this._client.Rest.ExecuteRequestAsync("/v2/ServiceDomains", "GET").ConfigureAwait(false);

			var serviceDomains = response.GetArray();

			foreach (var domain in serviceDomains)
			{
				var domainId = domain.SelectStringToken("ServiceDomainId");
				var processId = domain.SelectIntToken("ProcessId");
				var loadingStrategy = domain.SelectStringToken("LoadingStrategy");

				// Throws InvalidOperationException if an entry has no ProcessId, so one bad entry
				// fails the whole list.
				ServiceDomain newDomain = new ServiceDomain(domainId, processId.Value, loadingStrategy);
				result.Add(newDomain);
			}

			return result;
		}

		/// <summary>
		/// Gets the services.
		/// </summary>
		/// <param name="serviceDomainId">The service domain identifier.</param>
		/// <returns>A list of services for the serviceDomainId parameter.</returns>
		public virtual async Task<List<Service>> GetServicesAsync(string serviceDomainId)
		{
			List<Service> result = new List<Service>();
			// The id is put into the path without escaping.
			IRestResponse response = await this._client.Rest.ExecuteRequestAsync($"/v2/ServiceDomains/{serviceDomainId}", "GET").ConfigureAwait(false);

			var services = response.GetArray();

			foreach (var service in services)
			{
				var serviceId = service.SelectStringToken("ServiceId");
				var serviceType = service.SelectStringToken("ServiceType");

				Service newService = new Service(serviceId, serviceType);
				result.Add(newService);
			}

			return result;
		}

		/// <summary>
		/// Kills the service domain identified by serviceDomainId.
		/// </summary>
		/// <param name="serviceDomainId">The service domain identifier.</param>
		public virtual Task<IRestResponse> KillServiceDomainAsync(string serviceDomainId)
		{
			return this._client.Rest.ExecuteRequestAsync($"/v2/ServiceDomains/{serviceDomainId}", "DELETE");
		}

		/// <summary>
		/// Kills the service identified by serviceId in the serviceDomain.
		/// </summary>
		/// <param name="serviceDomainId">The service domain identifier.</param>
		/// <param name="serviceId">The service identifier.</param>
		public virtual Task<IRestResponse> KillServiceAsync(string serviceDomainId, string serviceId)
		{
			return this._client.Rest.ExecuteRequestAsync($"/v2/ServiceDomains/{serviceDomainId}/{serviceId}", "DELETE");
		}

		/// <summary>
		/// For a RestResponseException with an inner exception, the whole REST exception text is
		/// appended to the message and the details describe the inner exception instead. Example:
		/// message "Save failed" becomes "Save failed - " followed by the exception text. With no
		/// exception, details is an empty string.
		/// </summary>
		private void FormatOutputData(string message, Exception ex, bool printStack, out string resultMessage, out string details)
		{
			resultMessage = message;
			details = String.Empty;

			if (ex != null)
			{
				details = printStack == true ? ex.ToString() : ex.Message;
			}

			if (ex is RestResponseException restException)
			{
				if (restException.InnerException != null)
				{
					resultMessage = resultMessage + " - " + restException.ToString();
					details = printStack == true ? restException.InnerException.ToString() : restException.InnerException.Message;
				}
			}
		}

		/// <summary>
		/// Allows to link event triggering from rest to this class.
		/// </summary>
		internal void NewConnectionCreated()
		{
			// Must be called for each new Rest connection so its events reach this manager and it
			// picks up the current stack-trace setting; without it handlers and RequestExecuted
			// stay silent for that connection.
			if (this._client.Rest != null)
			{
				this._client.Rest.ConsoleCommandRequestReceived += this.Rest_ConsoleCommandRequestReceived;
				this._client.Rest.GenerateCallStackInfo = this._stackTraceDebugging;
				this._client.Rest.RequestExecuted += this.Rest_CommandExecuted;
			}
		}

		/// <summary>
		/// Skips requests to "/v2/Traces" because sending a trace itself executes a request;
		/// without the check each traced request would trigger another trace without end.
		/// </summary>
		private void Rest_CommandExecuted(HttpWebRequest request, string callstack)
		{
			if (_stackTraceDebugging)
			{
				if (!(request.RequestUri.AbsoluteUri.Contains("/v2/Traces")))
				{
					// Not awaited; the trace is sent in the background so the request callback is
					// not delayed.
					this.SendTraceAsync("Debug", this._client.DebugAppName, string.Format("{0} {1}", request.Method, request.RequestUri), callstack).FireAndForget();
				}
			}

			this.RequestExecuted?.Invoke(this, new RequestExecutedArgs(request, callstack));
		}

		/// <summary>
		/// Runs for every console request from the server. A sync handler wins over an async one
		/// with the same key; when either is found its result is sent (unless null) and the method
		/// returns, so neither the default "OK" nor ConsoleCommandRequestReceived happens. Any
		/// exception from a handler is sent back as the response text instead of propagating.
		/// </summary>
		private void Rest_ConsoleCommandRequestReceived(Guid requestId, string group, string method, string param1, string param2, string param3)
		{
			try
			{
				string key = group + " " + method;

				if (Enabled)
				{
					// Read without the lock taken by the Add methods, so a registration running at
					// the same moment can race with this lookup.
					this._handlers.TryGetValue(key, out ConsoleCommandHandler handler);

					if (handler != null)
					{
						var result = handler(group, method, param1, param2, param3);

						if (result != null)
						{ 
							this._client.Rest?.SendRequestResponseAsync(requestId, result).FireAndForget();
						}

						return;
					}

					this._asyncHandlers.TryGetValue(key, out AsyncConsoleCommandHandler asyncHandler);

					if (asyncHandler != null)
					{
						// Blocks this thread on the async handler's result; an exception from it
						// arrives wrapped in an AggregateException and is reported through the
						// catch below.
						var result = asyncHandler(group, method, param1, param2, param3).Result;

						if (result != null)
						{ 
							this._client.Rest?.SendRequestResponseAsync(requestId, result).FireAndForget();
						}

						return;
					}
				}

				// Reached when tracing is disabled or no handler matches the key. The "OK" answer
				// goes out before subscribers see the request, so a subscriber cannot change the
				// answer when the default is enabled.
				if (ConsoleCommandDefaultAnswerEnabled)
				{
					this._client.Rest?.SendRequestResponseAsync(requestId, "OK").FireAndForget();
				}

				this.ConsoleCommandRequestReceived?.Invoke(new ConsoleCommandRequestReceivedArgs(requestId, group, method, param1, param2, param3));
			}
			catch (Exception ex)
			{
				this._client.Rest?.SendRequestResponseAsync(requestId, ex.ToString()).FireAndForget();
			}
		}
	}
}
