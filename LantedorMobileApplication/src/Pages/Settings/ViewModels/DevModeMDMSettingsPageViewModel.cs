/*
 * Lists a fixed set of persisted settings by name, reads each current value by reflection on
 * IPersistentSettingsService, and writes edited values back on save. The constructor first gathers
 * the usable workspace pages into _homePages, then LoadData turns each setting name into a list
 * item whose kind is chosen by the property's type. Guid settings get an item whose command opens
 * a picker over that same _homePages list. OnSaveCommand looks each item's Label up again as a
 * property name, so it finds the property only when Label holds the setting name the item was
 * built with.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Resources;
using Lantedor.Workspace;
using Lantedor.Workspace.Common;
using Lantedor.Workspace.Pages;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Lantedor.Mobile.Application.Pages.Settings.ViewModels
{
    internal class DevModeMDMSettingsPageViewModel : PageViewModelBase
    {
        private readonly IValueSelectionService _valueSelectionService;
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        private readonly  IPersistentSettingsService _persistentSettingsService;
        public ActionCommand SaveCommand { get; }

        /// <summary>
        /// Filled once in the constructor and shared by every home page item and by the picker, so
        /// both see the same pages in the same order.
        /// </summary>
        private readonly List<UserTaskSetting> _homePages;
        
        private IList<IAdvancedSettingListViewItem> _mDMSettings;
        /// <summary>
        /// LoadData assigns a new list and then adds to it, so the adds after that assignment never
        /// pass through this setter.
        /// </summary>
        public IList<IAdvancedSettingListViewItem> MDMSettings
        {
            get => _mDMSettings; 
            
            set => SetProperty(ref _mDMSettings, value);   
        }
        public DevModeMDMSettingsPageViewModel(INavigationService navigationService, IValueSelectionService valueSelectionService,
            IWorkspaceSecurityCenterClient workspaceSecurityCenterClient, IWorkspace workspace, IPersistentSettingsService persistentSettingsService) : base(navigationService)
        {
            _valueSelectionService = valueSelectionService;
            _workspaceSecurityCenterClient = workspaceSecurityCenterClient;
            _persistentSettingsService = persistentSettingsService;
            _homePages = new List<UserTaskSetting>();
            
            SaveCommand = new ActionCommand(OnSaveCommand);
            
            // Pages are taken in ascending Priority, so the picker lists titles in that order.
            foreach (IPage page in workspace.Pages.OrderBy(i => i.Priority))
            {                
                if (page is PageGroupDescriptor)
                    continue;

                // Pages the current identity claims cannot use are dropped, so they can never be
                // chosen as a home page.
                if (!page.VerifyAvailability(_workspaceSecurityCenterClient.IdentityClaims))
                    continue;

                UserTaskSetting uts = new UserTaskSetting(page.UniqueId, page.Title);
                
                // Only an exact repeat of both Id and Title is skipped; two pages with the same
                // title but different Ids are both kept.
                if (!_homePages.Any(x => x.Id == uts.Id && x.Title == uts.Title))
                {
                    _homePages.Add(uts);
                }
            }
            
            // Runs after _homePages is filled, because Guid items are handed that list while they
            // are built.
            LoadData();
            Title = "MDM Settings";
        }

        private void LoadData()
        {
            MDMSettings = new List<IAdvancedSettingListViewItem>();
            List<string> settingNames = ListMDMSettings().ToList();
           
            for (int i = 0; i < settingNames.Count ; i++)
            {                
                // Each setting is built on its own, so one failure leaves that setting out of
                // MDMSettings and the rest still load.
                try
                {
                    CreateMDMSettingItem(settingNames[i]);
                }
                catch (Exception)
                {
                    Console.Write("Error when creating setting item for " + settingNames[i]);
                    continue;
                }
            }
        }
        
        private void CreateMDMSettingItem(string settingName)
        {
            // GetProperty on an interface type finds only members declared on that interface; a
            // name it cannot find gives null, and the exception that follows is caught in
            // LoadData.
            PropertyInfo propInfo = typeof(IPersistentSettingsService).GetProperty(settingName);

            if (propInfo.PropertyType == typeof(bool))
            {
                MDMSettings.Add(new BoolAdvancedSettingItem(settingName, (bool)propInfo.GetValue(_persistentSettingsService)));
            }
            else if (propInfo.PropertyType == typeof(string))
            {
                MDMSettings.Add(new StringAdvancedSettingItem(settingName, (string)propInfo.GetValue(_persistentSettingsService)));
            }
            else if (propInfo.PropertyType == typeof(DistanceUnits))
            {
                // Enum.GetValues returns every defined value, and copying them into a typed list
                // gives the item its full set of choices.
                Array arrayValues = Enum.GetValues(typeof(DistanceUnits));
                List<DistanceUnits> listValues = new List<DistanceUnits>();
                foreach (DistanceUnits val in arrayValues)
                {
                    listValues.Add(val);
                }
                MDMSettings.Add(new DistanceUnitAdvancedSettingItem(settingName, (DistanceUnits)propInfo.GetValue(_persistentSettingsService), listValues));
            }
            else if (propInfo.PropertyType == typeof(Language))
            {
                Array arrayValues = Enum.GetValues(typeof(Language));
                List<Language> listValues = new List<Language>();
                foreach (Language val in arrayValues)
                {
                    listValues.Add(val);
                }
                MDMSettings.Add(new LanguageAdvancedSettingItem(settingName, (Language)propInfo.GetValue(_persistentSettingsService), listValues));
            }
            else if (propInfo.PropertyType == typeof(Guid))
            {
                // The item gets the shared page list plus a command that passes the item itself to
                // OnSelectHomePageCommandExecute, which sets its Value.
                HomePageAdvancedSettingItem item = new HomePageAdvancedSettingItem(settingName, (Guid) propInfo.GetValue(_persistentSettingsService),
                    new ActionCommand<HomePageAdvancedSettingItem>(OnSelectHomePageCommandExecute), _homePages);

                MDMSettings.Add(item);
            }
            else
            {
                // Any other property type is shown as the text from ToString; a null value throws
                // here, and that setting is skipped.
                MDMSettings.Add(new StringAdvancedSettingItem(settingName, propInfo.GetValue(_persistentSettingsService).ToString()));
            }
        }

        private IList<string> ListMDMSettings()
        {
            // Each entry must name a property of IPersistentSettingsService, because the names are
            // looked up by reflection both here and on save.
            List<string> settingNames = new List<string>
            {
                nameof(IPersistentSettingsService.AllowCellularData),
                nameof(IPersistentSettingsService.AllowTrustedRootCertificatesOnly),
                nameof(IPersistentSettingsService.AutomaticLock),
                nameof(IPersistentSettingsService.Culture),
                nameof(IPersistentSettingsService.DebugEnabled),
                nameof(IPersistentSettingsService.DirectoryName),
                nameof(IPersistentSettingsService.DistanceUnit),
                nameof(IPersistentSettingsService.HomePage),
                nameof(IPersistentSettingsService.IsLantedorImprovementProgram),                
                nameof(IPersistentSettingsService.MaxCamerasPerPage),
                nameof(IPersistentSettingsService.PreventRedirection),
                nameof(IPersistentSettingsService.ShareLocationToSecurityCenterEnabled),
                nameof(IPersistentSettingsService.UseBiometrics),
                nameof(IPersistentSettingsService.Username),
            };
            return settingNames;
        }

        private void OnSaveCommand()
        {
            // For each item as IAdvancedSettingListViewItem
            foreach (IAdvancedSettingListViewItem item in MDMSettings)
            {
                // Each item is saved on its own, so a failed write is logged and the remaining
                // items are still saved.
                try
                {
                    PropertyInfo propInfo = typeof(IPersistentSettingsService).GetProperty(item.Label);
                    item.ApplyToPropertyInfo(propInfo, _persistentSettingsService);
                }
                catch
                {
                    Console.WriteLine("An error has occurred while trying to save" + item.Label);
                }
            }

        }

        /// <summary>
        /// Because this is async void, an exception thrown here cannot reach the caller, so the
        /// whole body is wrapped in try/catch.
        /// </summary>
        private async void OnSelectHomePageCommandExecute(HomePageAdvancedSettingItem item)
        {
            try
            {
                // The picker starts on the title of the current Value, or on nothing when Value is
                // null.
                var homePageTitle = await _valueSelectionService
                .Title(ResourcesProvider.GetString("Str_DefaultPage"))
                .SelectFromWithInitialSelection(_homePages.Select(hp => hp.Title).ToList(), item.Value?.Title)
                .RunWithResult<string>();
                
                // Matches by title only, so if two pages share a title the first in priority order
                // wins; an unmatched selection sets Value to null, and a cancelled one keeps it.
                item.Value = _homePages.FirstOrDefault(home => home.Title == homePageTitle);
            }
            catch
            {
                Console.WriteLine("An error has occurred while changing home page");
            }           
        }
    }

    /// <summary>
    /// Pairs a page's UniqueId with its Title so that a home page can be chosen by its title.
    /// </summary>
    public class UserTaskSetting
    {
        public string Title { get; set; }
		public Guid Id { get; set; }

		public UserTaskSetting(Guid id, string title)
		{
			Id = id;
            Title = title;
		}
    }

}
