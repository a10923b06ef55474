/*
 * Builds an editable list of developer-mode settings. The first entry is a toggle for whether
 * changes persist, followed by one bool or string item per setting name that the dev-mode service
 * reports. Saving writes the toggle back to the service and sends each changed value as an
 * override to the client's advanced settings. When persistence is on, it also stores a full
 * name-to-value copy in the persistent settings service. Both the load and the save depend on the
 * toggle sitting at index 0.
 */
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Resources;
using Lantedor.Workspace.Common;
using System;
using System.Collections.Generic;
using Lantedor.Mobile.Client;
using Xamarin.Forms;
using Prism.Services;

namespace Lantedor.Mobile.Application.Pages.Settings.ViewModels
{
    internal class DevModeAdvancedSettingsPageViewModel : PageViewModelBase
    {
        private readonly IDevModeService _devModeService;
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        /// <summary>
        /// Taken once from the client at construction; every override made by Save goes to this
        /// instance.
        /// </summary>
        private readonly Client.AdvancedSettings clientAdvancedSettings;
        private List<IAdvancedSettingListViewItem> _advancedSettings;
        private readonly IPersistentSettingsService _persistentSettingsService;
        private int _rowSize;

        public List<IAdvancedSettingListViewItem> AdvancedSettings { get => _advancedSettings; set => SetProperty(ref _advancedSettings, value); }

        public int RowSize
        {
            get => _rowSize;
            set => SetProperty(ref _rowSize, value);
        }

        /// <summary>
        /// Save command
        /// </summary>
        public ActionCommand SaveCommand { get; }

        public DevModeAdvancedSettingsPageViewModel(INavigationService navigationService,
            IDevModeService devModeService,
            IWorkspaceSecurityCenterClient scClient,
            IPersistentSettingsService persistentSettingsService)
            : base(navigationService)
        {
            _devModeService = devModeService;
            _workspaceSecurityCenterClient = scClient;
            clientAdvancedSettings = _workspaceSecurityCenterClient.AdvancedSettings;
            _persistentSettingsService = persistentSettingsService;

            SaveCommand = new ActionCommand(OnSaveCommand);
            LoadData();
            Title = "Advanced Settings";
        }

        private void LoadData()
        {
            // Index 0 must stay the persistence toggle, because OnSaveCommand casts it and starts
            // its loops at 1.
            AdvancedSettings = new List<IAdvancedSettingListViewItem>();
            AdvancedSettings.Add(new BoolAdvancedSettingItem("PersistChangesToAdvancedSettings", _devModeService.PersistSettings));
            var settings = _devModeService.GetAllPossibleSettings();
            for (int i = 0; i < settings.Count; i++)
            {
                AdvancedSettings.Add(CreateAdvancedSettingItem(settings[i]));
            }

            // A non-numeric value here makes int.Parse throw out of the constructor.
            var rowSize = _devModeService.GetSettingValue("RowSize");

            if (rowSize != null)
                RowSize = int.Parse(_devModeService.GetSettingValue("RowSize"));
            else
            {
                // The fallback used when the service has no "RowSize" value.
                RowSize = 48;
            }
        }

        private IAdvancedSettingListViewItem CreateAdvancedSettingItem(string settingName)
        {
            var type = _devModeService.GetSettingType(settingName);
            var settingValue = _devModeService.GetSettingValue(settingName);
            
            // Only settings typed bool get a toggle item. Every other type, numbers included, is
            // edited as text.
            if (type == typeof(bool))
            {
                var booleanValue = false;
                // For example, "true" and "False" parse directly, "0" becomes false and "2"
                // becomes true through Convert.ToBoolean. Null, "yes" and anything else stay
                // false.
                if (bool.TryParse(settingValue, out bool b))
                {
                    booleanValue = b;
                }
                else if(int.TryParse(settingValue, out int valueAsInt))
                {
                    booleanValue = Convert.ToBoolean(valueAsInt);
                }
                return new BoolAdvancedSettingItem(settingName, booleanValue);
            }

            return new StringAdvancedSettingItem(settingName, settingValue);

        }

        private void OnSaveCommand()
        {
            // The cast relies on LoadData having placed a BoolAdvancedSettingItem first.
            BoolAdvancedSettingItem itemProperties = (BoolAdvancedSettingItem)AdvancedSettings[0];
            _devModeService.PersistSettings = itemProperties.Value;
            for (int i = 1; i < AdvancedSettings.Count; i++)
            {
                string settingName = AdvancedSettings[i].Label;
                string settingValue = AdvancedSettings[i].ValueAsString;
                var currentValue = _devModeService.GetSettingValue(settingName);
                // The check compares text. A bool item reports "True" or "False", so a stored
                // value of "1" counts as changed and is overridden.
                if (settingValue != currentValue)
                {
                    clientAdvancedSettings.OverrideAdvancedSetting(settingName, settingValue);
                }

            }

            // Reads the flag that was just assigned above, so the toggle's new state decides
            // whether anything is stored.
            if (_devModeService.PersistSettings)
            {
                // The copy holds every setting, not only the changed ones. Add throws if two items
                // share a label.
                Dictionary<string, string> copyOfAdvancedSettings = new Dictionary<string, string>();
                for (int i = 1; i < AdvancedSettings.Count; i++)
                {
                    copyOfAdvancedSettings.Add(AdvancedSettings[i].Label, AdvancedSettings[i].ValueAsString);
                }
                // Replaces the whole stored dictionary instead of merging into it.
                _persistentSettingsService.AdvancedSettings = copyOfAdvancedSettings;
            }
        }
        
    }
}
