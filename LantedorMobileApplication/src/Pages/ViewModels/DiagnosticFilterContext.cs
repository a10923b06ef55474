/*
 * Holds the diagnostics filter state: a free-text message, a display-order flag, and two maps from
 * tracer id and from log severity to an enabled flag. Callers register ids and severities, toggle
 * and query them, copy state between contexts, or reset every known entry to enabled. For XML
 * export, only the enabled keys are exposed, as repeated TracerID and LogSeverity elements,
 * because the maps themselves are not public.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lantedor.Mobile.Core.Mvvm;
using System.Xml.Serialization;

namespace Lantedor.Mobile.Application.Pages.ViewModels
{
    public class DiagnosticFilterContext : Bindable
    {
        /// <summary>
        /// These maps are not public, so XmlSerializer skips them; their content reaches XML only
        /// through the Enabled arrays below.
        /// </summary>
        Dictionary<string, bool> DiagnosticTracerId { get; set; }

        Dictionary<string, bool> DiagnosticLogSeverity { get; set; }

        private string _message;
        public string Message
        {
            // Null is read back as an empty string.
            get => _message ?? string.Empty;
            set => SetProperty(ref _message, value);
        }

        private bool _displayTopToBottom;
        public bool DisplayTopToBottom
        {
            get => _displayTopToBottom;
            set => SetProperty(ref _displayTopToBottom, value);
        }

        [XmlElement(ElementName = "TracerID")]
        public string[] EnabledTracerIds
        {
            // Builds a new array of enabled keys on each read; for example, {A:true, B:false}
            // gives [A].
            get => DiagnosticTracerId.Where(entry => entry.Value).Select(entry => entry.Key).ToArray();
            // The setter throws NotSupportedException if called, and the Obsolete mark warns at
            // compile time.
            [Obsolete("Unsupported setter. The property is used for xml serialization")]
            set => throw new NotSupportedException("Property should only be used for xml serialization");
        }

        [XmlElement(ElementName = "LogSeverity")]
        public string[] EnabledLogSeverities
        {
            get => DiagnosticLogSeverity.Where(entry => entry.Value).Select(entry => entry.Key).ToArray();
            [Obsolete("Unsupported setter. The property is used for xml serialization")]
            set => throw new NotSupportedException("Property should only be used for xml serialization");
        }

        public DiagnosticFilterContext()
        {
            DiagnosticTracerId = new Dictionary<string, bool>();
            DiagnosticLogSeverity = new Dictionary<string, bool>();
            DisplayTopToBottom = true;
        }

        /// <summary>
        /// Overwrites this context with the source's values. The maps are cleared and refilled
        /// entry by entry, so this instance keeps its own dictionaries instead of sharing the
        /// source's.
        /// </summary>
        public void Copy(DiagnosticFilterContext sourceContext)
        {
            Message = sourceContext.Message;
            DiagnosticLogSeverity.Clear();
            foreach (var entry in sourceContext.DiagnosticLogSeverity)
            {
                DiagnosticLogSeverity.Add(entry.Key, entry.Value);
            }
            DiagnosticTracerId.Clear();
            foreach (var entry in sourceContext.DiagnosticTracerId)
            {
                DiagnosticTracerId.Add(entry.Key, entry.Value);
            }
            DisplayTopToBottom = sourceContext.DisplayTopToBottom;
        }

        public bool IsLogSeverityEnabled(string logSeverity)
        {
            // A key that was never registered counts as disabled.
            return DiagnosticLogSeverity.ContainsKey(logSeverity) && DiagnosticLogSeverity[logSeverity];
        }

        public void SetLogSeverityEnabled(string logSeverity, bool enabled)
        {
            DiagnosticLogSeverity[logSeverity] = enabled;
        }

        public bool IsTracerIdEnabled(string tracerId)
        {
            return DiagnosticTracerId.ContainsKey(tracerId) && DiagnosticTracerId[tracerId];
        }

        public void SetTracerIdEnabled(string tracerId, bool enabled)
        {
            DiagnosticTracerId[tracerId] = enabled;
        }

        /// <summary>
        /// Registers a new tracer id as enabled but leaves an existing entry, including a disabled
        /// one, untouched.
        /// </summary>
        public void SetTracerIdEnabledIfNotExists(string tracerID)
        {
            if (!DiagnosticTracerId.ContainsKey(tracerID))
            {
                SetTracerIdEnabled(tracerID, true);
            }
        }

        public void SetLogSeverityEnabledIfNotExists(string logSeverity)
        {
            if (!DiagnosticLogSeverity.ContainsKey(logSeverity))
            {
                SetLogSeverityEnabled(logSeverity, true);
            }
        }

        /// <summary>
        /// Returns the live dictionary, so later Set calls show through an enumerable obtained
        /// earlier, until ResetToDefaultValues swaps in a new dictionary.
        /// </summary>
        public IEnumerable<KeyValuePair<string, bool>> GetAllLogSeverity()
        {
            return DiagnosticLogSeverity;
        }

        public IEnumerable<KeyValuePair<string, bool>> GetAllTracerId()
        {
            return DiagnosticTracerId;
        }

        /// <summary>
        /// Keeps every known key but forces it to enabled, so {Error:false, Info:true} becomes
        /// {Error:true, Info:true}. New dictionaries are built from the old ones and then swapped
        /// in.
        /// </summary>
        public void ResetToDefaultValues()
        {
            DisplayTopToBottom = true;
            Message = string.Empty;
            var newDiagnosticTracerId = new Dictionary<string, bool>();
            var newDiagnosticLogSeverity = new Dictionary<string, bool>();
            foreach (var entry in GetAllTracerId())
            {
                newDiagnosticTracerId[entry.Key] = true;
            }
            foreach (var entry in GetAllLogSeverity())
            {
                newDiagnosticLogSeverity[entry.Key] = true;
            }
            DiagnosticTracerId = newDiagnosticTracerId;
            DiagnosticLogSeverity = newDiagnosticLogSeverity;
        }
    }
}
