/*
 * Exposes the client's advanced settings to a developer page. It lists their names, reads one
 * value, infers its type, and clears the overrides. The live settings come from the security
 * center client's AdvancedSettings, which may be null. The persistent settings hold the entries
 * kept across sessions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Services;

namespace Lantedor.Mobile.Application.Services
{
    /// <summary>
    /// The developer settings: the client's advanced settings, kept in the persistent settings
    /// while they are to be persisted.
    /// </summary>
    public sealed class DevModeService : IDevModeService
    {
        private readonly IWorkspaceSecurityCenterClient _scClient;
        private readonly IPersistentSettingsService _persistentSettingsService;

        public DevModeService(IWorkspaceSecurityCenterClient scClient, IPersistentSettingsService persistentSettingsService)
        {
            _scClient = scClient;
            _persistentSettingsService = persistentSettingsService;
        }

        /// <summary>
        /// True while persisted settings are stored; turning it off drops them.
        /// </summary>
        public bool PersistSettings
        {
            // A null dictionary makes the comparison null > 0, which is false, so an absent or
            // empty store reads as off.
            get => _persistentSettingsService.AdvancedSettings?.Count > 0;
            set
            {
                // Setting true does nothing here; the flag turns on only once entries exist in the
                // stored settings.
                if (!value)
                {
                    _persistentSettingsService.AdvancedSettings = new Dictionary<string, string>();
                }
            }
        }

        public IList<string> GetAllPossibleSettings()
        {
            var settings = _scClient.AdvancedSettings?.GetAllAdvancedSettingsAsString() ?? string.Empty;
            // Each line must read name, ": ", value; for "Foo: true\r\nBar: x" the result is
            // ["Foo", "Bar"]. A line without ": " gives IndexOf -1, and Substring then throws.
            return settings.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries)
                           .Select(line => line.Substring(0, line.IndexOf(": ", StringComparison.Ordinal)))
                           .ToList();
        }

        public void ClearDevModeSettings()
        {
            // The live overrides and the stored copy are both cleared, so neither comes back on
            // the next start.
            _scClient.AdvancedSettings?.ClearOverridenSettings();
            _persistentSettingsService.AdvancedSettings = new Dictionary<string, string>();
        }

        public Type GetSettingType(string settingName)
        {
            // A value such as "True" or " false " makes the setting bool, since TryParse ignores
            // case and surrounding spaces; any other value, including null for an unknown name,
            // gives string.
            return bool.TryParse(GetSettingValue(settingName), out _) ? typeof(bool) : typeof(string);
        }

        public string GetSettingValue(string settingName)
        {
            // Returns null both when the client has no advanced settings and when the name is
            // unknown.
            return _scClient.AdvancedSettings != null && _scClient.AdvancedSettings.TryGetValue(settingName, out string value) ? value : null;
        }
    }
}
