/*
 * Scans a QR code through the platform scanner from DependencyService, parses it as a versioned
 * command message, and dispatches it to the handlers registered for that command's id. A message
 * consists of SCQR, then V with a one- or two-digit version, a separator, a command, and optional
 * separator-delimited parameters. Only version 1 is understood. The command may be a GUID or the
 * name of a Guid field on QrCodeCommands, matched case-insensitively through a table built once by
 * reflection in the static constructor. ScanAsync returns true when at least one handler reports
 * the message processed.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Interfaces.Services;
using Xamarin.Forms;
namespace Lantedor.Mobile.General.Services
{
	public sealed class QrScanningService : Lantedor.Mobile.Interfaces.Services.IQrScanningService
	{
		public const string Header = "SCQR";
		public const char Separator = '|';

		#region Fields
		/// <summary>
		/// The header and V match in any case. The command is everything up to the next separator,
		/// and the parameters are the rest. For "scqrv1|Open|a|b" the groups are version "1",
		/// command "Open" and parameters "a|b". There is no anchor, so text before the header is
		/// skipped.
		/// </summary>
		private readonly Regex _regexMessage = new Regex(@"(?i)" + Header + @"(?i)V(?<version>[0-9]{1,2})[" + Separator + "](?<command>(?:(?![" + Separator + "]).)*)([" + Separator + "]?)(?<parameters>.*)", RegexOptions.Compiled);
		/// <summary>
		/// Handlers are kept per command id; several handlers can share one id, and adding the same
		/// handler twice makes it run twice.
		/// </summary>
		private readonly Dictionary<Guid, List<QrCodeCommandHandler>> _handlers = new Dictionary<Guid, List<QrCodeCommandHandler>>();
		/// <summary>
		/// Maps the lowercased names of QrCodeCommands fields to their Guid values.
		/// </summary>
		private static readonly Dictionary<string, Guid> s_commandTags;
		#endregion

		#region Constructors
		static QrScanningService()
		{
			s_commandTags = new Dictionary<string, Guid>();
			ExtractCommandTags();
		}
		#endregion

		#region Methods
		public async Task<bool> ScanAsync(string title)
		{
			bool processed = false;
			try
			{
				var scanner = DependencyService.Get<IQrScanningServiceImp>();
				var message = await scanner.ScanAsync(title);

				if (!string.IsNullOrEmpty(message))
				{
					if (ParseMessage(message, out int version, out Guid commandId, out List<string> parameters))
					{
						string logMessage = $@"Qr code command {commandId} with version {version} parsed.";
						global::Xamarin.Forms.Application.Current.Trace(TraceLevels.Information, logMessage, message, null);

						if (_handlers.TryGetValue(commandId, out List<QrCodeCommandHandler> handlers))
						{
							foreach (var handler in handlers)
							{
								// The non-short-circuiting | makes every handler run even after
								// one has already returned true.
								processed = processed | handler.Invoke(commandId, version, parameters);
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				// Log error
				global::Xamarin.Forms.Application.Current.Trace(TraceLevels.Error, "An error has occurred while scanning the QR code.", e, this);
			}
			// Also false when the scanner returned nothing, the message did not parse, no handler
			// is registered, or an exception was caught.
			return processed;
		}

		public void Register(Guid actionId, QrCodeCommandHandler handler)
		{
			if (!_handlers.TryGetValue(actionId, out List<QrCodeCommandHandler> handlers))
			{
				handlers = new List<QrCodeCommandHandler>();
				_handlers.Add(actionId, handlers);
			}

			handlers.Add(handler);
		}

		/// <summary>
		/// Removing an id's last handler leaves an empty list, so later scans for that id return
		/// false.
		/// </summary>
		public void Unregister(Guid actionId, QrCodeCommandHandler handler)
		{
			if (_handlers.TryGetValue(actionId, out List<QrCodeCommandHandler> handlers))
			{
				handlers.Remove(handler);
			}
		}

		private bool ParseMessage(string message, out int version, out Guid commandId, out List<string> parameters)
		{
			bool parsed = false;
			version = -1;
			commandId = Guid.Empty;
			parameters = new List<string>();
			try
			{
				var matches = _regexMessage.Matches(message);
				if (matches.Count > 0)
				{
					var match = matches[0];
					var matchVersion = match.Groups["version"];

					// The version group holds at most two digits, so parsing cannot overflow. Any
					// version other than 1 leaves the result false, although the parsed number is
					// still returned.
					if (int.TryParse(matchVersion.Value, out version))
					{
						if (version == 1)
						{
							var matchCommand = match.Groups["command"];
							var matchParameters = match.Groups["parameters"];
							if (ParseMessageV01(matchCommand.Value, matchParameters.Value, out commandId, out parameters))
							{
								parsed = true;
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				// Log error
				global::Xamarin.Forms.Application.Current.Trace(TraceLevels.Error, $@"An error has occurred while parsing the QR code.{Environment.NewLine}{message}", e, this);
			}
			return parsed;
		}

		private bool ParseMessageV01(string commandText, string parametersText, out Guid commandId, out List<string> parameters)
		{
			bool parsed = false;
			commandId = Guid.Empty;
			parameters = new List<string>();

			if (!string.IsNullOrEmpty(commandText))
			{
				// When the command is not a GUID, TryParse leaves commandId empty and the
				// lowercased command is looked up as a field name; an unknown name keeps it empty,
				// so the message is rejected.
				if (!Guid.TryParse(commandText, out commandId))
				{
					lock (s_commandTags)
					{
						_ = s_commandTags.TryGetValue(commandText.ToLowerInvariant(), out commandId);
					}
				}
				if (commandId != Guid.Empty)
				{
					parsed = true;
					if (!string.IsNullOrEmpty(parametersText))
					{
						// One trailing separator is dropped, so "a|b|" yields ["a","b"] without a
						// trailing empty entry. Inner empty entries, as in "a||b", are kept.
						if (parametersText.EndsWith(Separator.ToString()))
						{
							parametersText = parametersText.Remove(parametersText.Length - 1, 1);
						}
						var posSpl = parametersText.Split(new[] { Separator });
						parameters = new List<string>(posSpl);
					}
				}
			}

			return parsed;
		}

		private static void ExtractCommandTags()
		{
			Type typeCommands = typeof(QrCodeCommands);
			FieldInfo[] fields = typeCommands.GetFields();

			lock (s_commandTags)
			{
				// Clearing first lets a rerun rebuild the table instead of failing on duplicate
				// keys.
				s_commandTags.Clear();
				foreach (var field in fields)
				{
					if (field.FieldType == typeof(Guid))
					{
						string fieldName = field.Name;
						var fieldValue = field.GetValue(null);
						if(fieldValue is Guid commandId)
						{
							s_commandTags.Add(fieldName.ToLowerInvariant(), commandId);
						}
					}
				}
			}
		}
		#endregion
	}
}
