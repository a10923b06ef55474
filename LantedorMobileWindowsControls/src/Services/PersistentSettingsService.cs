using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Lantedor.Attributes;
using Lantedor.Media.Gateway.Client.Common;
using Lantedor.Mobile.Client.Model.Notifications;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Diagnostics;
using Lantedor.Mobile.Core.Geolocation;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Helpers;
using Lantedor.Resources;
using Lantedor.Workspace.Attributes;
using Lantedor.Workspace.Common;
using Newtonsoft.Json;
using Prism;
using Prism.Common;
using Prism.Ioc;
using Xamarin.Essentials;
using DistanceUnits = Lantedor.Workspace.Common.DistanceUnits;
using Application = Xamarin.Forms.Application;

namespace Lantedor.Mobile.Windows.Controls.Services
{
    public class PersistentSettingsService : IPersistentSettingsService
    {
        private const int DefaultMaximumNbResults = 100;
        private const int DefaultQueryTimeout = 10; // seconds.
        private const int DefaultMaxCamerasPerPage = 4; // cameras per page.

        private static readonly TimeSpan DefaultAutomaticLock = TimeSpan.FromMinutes(5);
        private const int MaximumCachedDiagnosticSize = 200;
        private static readonly Resolution DefaultLiveStreamResolution = new Resolution(320, 240);
        private const int DefaultLiveStreamFrameRate = 8;
        private const AspectRatio DefaultLiveStreamAspectRatio = AspectRatio.Ratio_4_3;

        #region Enforced Settings

        public bool AutomaticLockEnforced
        {
            get;
            set;
        }

        public bool IsAutoSignInEnforced
        {
            get;
            set;
        }

        public bool PreventRedirectionEnforced
        {
            get;
            set;
        }

        public bool IsLantedorImprovementProgramEnforced
        {
            get;
            set;
        }

        public bool DirectoryNameEnforced
        {
            get;
            set;
        }

        public bool UsernameEnforced
        {
            get;
            set;
        }

        public bool TrackingEnabledEnforced
        {
            get;
            set;
        }

        public bool DebugEnabledEnforced
        {
            get;
            set;
        }

        public bool ShareLocationToSecurityCenterEnabledEnforced
        {
            get;
            set;
        }

        public bool HomePageEnforced
        {
            get;
            set;
        }

        public bool CultureEnforced
        {
            get;
            set;
        }

        public bool DistanceUnitEnforced
        {
            get;
            set;
        }

        public bool AllowCellularDataEnforced
        {
            get;
            set;
        }

        public bool AllowTrustedRootCertificatesOnlyEnforced
        {
            get;
            set;
        }

        public bool MaxCamerasPerPageEnforced
        {
            get;
            set;
        }

        public bool StretchVideoInTileEnforced
        {
            get;
            set;
        }

        public bool UseBiometricsEnforced
        {
            get;
            set;
        }

        #endregion

        #region Persistent settings available via config menu

        /// <summary>
        /// The advanced settings.
        /// </summary>
        public Dictionary<string, string> AdvancedSettings
        {
            get
            {
                Dictionary<string, string> dictionary;
                var profilePath = Preferences.Get("{36C7A88B-7237-4C1F-AC38-C4EEF84EDBC4}", null);

                if (profilePath != null)
                {
                    var profileDictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(profilePath);
                    dictionary = profileDictionary ?? new Dictionary<string, string>();
                }
                else
                {
                    dictionary = new Dictionary<string, string>();
                }

                return dictionary;
            }
            set
            {
                var serializedAdvancedSettings =
                    JsonConvert.SerializeObject(value);
                Preferences.Set("{36C7A88B-7237-4C1F-AC38-C4EEF84EDBC4}",
                    serializedAdvancedSettings);
            }
        }

        /// <summary>
        /// Gets or sets the automatic lock.
        /// </summary>
        /// <value>
        /// The automatic lock.
        /// </value>
        [EnforcedSetting("AutomaticLock")]
        public TimeSpan AutomaticLock
        {
            get
            {
                return ReadSetting("{07370A63-BC55-4AC8-BE15-859FF2BAB41A}", DefaultAutomaticLock);
            }
            set
            {
                WriteSetting("{07370A63-BC55-4AC8-BE15-859FF2BAB41A}", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is automatic sign in.
        /// </summary>
        /// <value>
        /// This value represents whether the application will log in automatically when restarted.
        /// </value>
        public bool IsAutoSignIn
        {
            get
            {
                return ReadSetting("92596CD8-404D-4E71-813D-D56E59ED600F", false);
            }
            set
            {
                WriteSetting("92596CD8-404D-4E71-813D-D56E59ED600F", value);
            }
        }

        ///<summary>
        /// Gets or set value indicating whether to use biometric authentication
        ///</summary>
        [EnforcedSetting("UseBiometrics")]
        public bool UseBiometrics
        {
            get { return ReadSetting("{25021013-ECC9-458E-A48A-3DF761871FA1}", false); }
            set { WriteSetting("{25021013-ECC9-458E-A48A-3DF761871FA1}", value); }
        }

        ///<summary>
        /// Gets or set value indicating whether the user was prompted to use biometrics.
        ///</summary>
        public bool PromptedToUseBiometrics
        {
            get { return ReadSetting("{C00D3879-43B6-456D-83EB-BEC3431B24F2}", false); }
            set { WriteSetting("{C00D3879-43B6-456D-83EB-BEC3431B24F2}", value); }
        }

        /// <summary>
        /// Gets or set a value indicating whether the redirection is prevented
        /// </summary>
        [EnforcedSetting]
        public bool PreventRedirection
        {
            get
            {
                return ReadSetting("{1F7F4FD2-81AC-4121-8BD1-DE481E27E42F}", false);
            }
            set
            {
                WriteSetting("{1F7F4FD2-81AC-4121-8BD1-DE481E27E42F}", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [dark mode].
        /// </summary>
        public bool IsDarkMode
        {
            get
            {
                return ReadSetting("02249E0E-1F42-4859-AAA1-DE476025B059", true);
            }
            set
            {
                WriteSetting("02249E0E-1F42-4859-AAA1-DE476025B059", value);
            }
        }

        /// <summary>
        /// Gets or sets the map geolocation mode.
        /// </summary>
        /// <value>
        /// The map geolocation mode.
        /// </value>
        public GeolocationMode MapGeolocationMode
        {
            get
            {
                return ReadSetting("{1d93e04c-193d-4097-81dc-452f0ae83a15}", GeolocationMode.Center);
            }
            set
            {
                WriteSetting("{1d93e04c-193d-4097-81dc-452f0ae83a15}", value);
            }
        }

        /// <summary>
        /// Gets or set a value indicating whether the improvement program is enabled.
        /// </summary>
        [EnforcedSetting("LantedorImprovementProgram")]
        public bool IsLantedorImprovementProgram
        {
            get
            {
                return ReadSetting("6d899bca-9f50-4afd-892a-233fbccaa0c3", true);
            }
            set
            {
                WriteSetting("6d899bca-9f50-4afd-892a-233fbccaa0c3", value);
            }
        }

        /// <summary>
        /// Gets or sets the directory.
        /// </summary>
        /// <value>
        /// The directory.
        /// </value>
        [EnforcedSetting]
        public string DirectoryName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the username.
        /// </summary>
        /// <value>
        /// The username.
        /// </value>
        [EnforcedSetting]
        public string Username
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the custom URL scheme.
        /// </summary>
        /// <value>
        /// The custom URL scheme.
        /// </value>
        [EnforcedSetting]
        public string CustomUrlScheme
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether geolocation sharing is enabled when using the native app.
        /// </summary>
        [EnforcedSetting("ShareLocation")]
        public bool ShareLocationToSecurityCenterEnabled
        {
            get
            {
                return ReadSetting("{B226A87D-0983-4B93-8059-7D7F6B1245CC}", true);
            }
            set
            {
                WriteSetting("{B226A87D-0983-4B93-8059-7D7F6B1245CC}", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether debugging is enabled.
        /// </summary>
        [EnforcedSetting("EnableDebugging")]
        public bool DebugEnabled
        {
            get
            {
                bool defaultValue = false;
#if DEBUG
                defaultValue = true;
#endif

                return ReadSetting("3A49B959-A44B-43BA-83F8-003A72FDB715", defaultValue);
            }
            set
            {
                WriteSetting("3A49B959-A44B-43BA-83F8-003A72FDB715", value);
            }
        }

        /// <summary>
        /// Gets or sets the frequency to check if the client is disconnected or not
        /// </summary>
        public TimeSpan DisconnectCheckTimeout
        {
            get
            {
                return ReadSetting("{E6AA7329-BDE0-4287-B97B-FD6D9CC46FFF}", TimeSpan.FromSeconds(15));
            }
            set
            {
                WriteSetting("{E6AA7329-BDE0-4287-B97B-FD6D9CC46FFF}", value);
            }
        }

        /// <summary>
        /// Gets or sets the home page of the client application.
        /// </summary>
        /// <value>
        /// The home page.
        /// </value>
        [EnforcedSetting]
        public Guid HomePage
        {
            get
            {
                return ReadSetting("7A3F55FB-6B75-471E-A53B-6BAF19FC0F13", Guid.Empty);
            }
            set
            {
                WriteSetting("7A3F55FB-6B75-471E-A53B-6BAF19FC0F13", value);
            }
        }

        /// <summary>
        /// Gets or sets the language to use.
        /// </summary>
        /// <value>
        /// The language.
        /// </value>
        [EnforcedSetting("Language")]
        public Language Culture
        {
            get
            {
                return ReadSetting("6FE83F54-D294-4A78-987D-B431DCC24389", Language.Auto);
            }
            set
            {
                WriteSetting("6FE83F54-D294-4A78-987D-B431DCC24389", value);
            }
        }

        /// <summary>
        /// The unit in which the preferred distance to be displayed
        /// </summary>
        [EnforcedSetting]
        public Workspace.Common.DistanceUnits DistanceUnit
        {
            get
            {
                return ReadSetting("0077892D-25B6-4642-8AC7-29E5ADC0CA75", Workspace.Common.DistanceUnits.Kilometers);
            }
            set
            {
                WriteSetting("0077892D-25B6-4642-8AC7-29E5ADC0CA75", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the application can load video over cellular
        /// </summary>
        [EnforcedSetting("VideoOverCellular")]
        public bool AllowCellularData
        {
            get
            {
                return ReadSetting("61F3E6EB-E569-4956-B8A1-A2FE08C416D2", true);
            }
            set
            {
                WriteSetting("61F3E6EB-E569-4956-B8A1-A2FE08C416D2", value);
            }
        }

        /// <summary>
        /// The last registration handle received from the push notification service
        /// </summary>
        [HideFromDiagnosticTraces]
        public PushNotificationRegistration LastPushNotificationHandle
        {
            get
            {
                PushNotificationRegistration retVal = null;
                var profilePath = Preferences.Get("{6E86648C-319C-45B2-8C3B-7812D4656FF8}", null);

                if (profilePath != null)
                {
                    retVal = JsonConvert.DeserializeObject<PushNotificationRegistration>(profilePath);
                }

                return retVal;
            }
            set
            {
                var serializedRegistration = JsonConvert.SerializeObject(value);
                Preferences.Set("{6E86648C-319C-45B2-8C3B-7812D4656FF8}", serializedRegistration);
            }
        }

        /// <summary>
        /// Gets or set a value indicating the maximum number of results for queries.
        /// </summary>
        public int MaximumNbResults
        {
            get
            {
                return ReadSetting("74B32410-E970-404A-83A9-42A38C4A6C78", DefaultMaximumNbResults);
            }
            set
            {
                WriteSetting("74B32410-E970-404A-83A9-42A38C4A6C78", value);
            }
        }

        /// <summary>
        /// Gets or set a value indicating the maximum time to wait for SC response when processing a query.
        /// </summary>
        public int QueryTimeout
        {
            get
            {
                return ReadSetting("6397A030-299B-4374-89E5-39F4B8292E05", DefaultQueryTimeout);
            }
            set
            {
                WriteSetting("6397A030-299B-4374-89E5-39F4B8292E05", value);
            }
        }

        /// <summary>
        /// Gets or set a value to allow alarms in push notifications
        /// </summary>
        public bool NotifyAlarms
        {
            get
            {
                return ReadSetting("9A3A0A4B-63BD-4F89-8FE0-6D74882A893A", true);
            }
            set
            {
                WriteSetting("9A3A0A4B-63BD-4F89-8FE0-6D74882A893A", value);
            }
        }

        /// <summary>
        /// Gets or set a value to allow gunshots in push notifications
        /// </summary>
        public bool NotifyGunshots
        {
            get
            {
                return ReadSetting("A645337C-2521-4DF9-B3E8-FD3A08A35E84", false);
            }
            set
            {
                WriteSetting("A645337C-2521-4DF9-B3E8-FD3A08A35E84", value);
            }
        }

        /// <summary>
        /// Gets or set a value to allow notification of app messages
        /// </summary>
        public bool NotifyInApp
        {
            get
            {
                return ReadSetting("0F1A41A4-CEBF-4718-A0AE-56C1D7530957", false);
            }
            set
            {
                WriteSetting("0F1A41A4-CEBF-4718-A0AE-56C1D7530957", value);
            }
        }

        /// <summary>
        /// Gets or sets the last time the application was active
        /// </summary>
        public DateTime LastActive
        {
            get
            {
                return ReadSetting("{1120BB83-1F47-4868-A978-3804D1268692}", DateTime.MinValue);
            }
            set
            {
                WriteSetting("{1120BB83-1F47-4868-A978-3804D1268692}", value);
            }
        }

        /// <summary>
        /// Gets or sets a value to determine the export format for diagnostic data
        /// </summary>
        public ExportFormat DiagnosticExportFormat
        {
            get => ReadSetting("{E4BA7A47-317A-4C94-BADE-1B07F6389C3E}", ExportFormat.Plaintext);
            set => WriteSetting("{E4BA7A47-317A-4C94-BADE-1B07F6389C3E}", value);
        }

        /// <summary>
        /// Gets or sets the cached diagnostics.
        /// </summary>
        /// <value>The cached diagnostics.</value>
        [HideFromDiagnosticTraces]
        public FixedSizedQueue<DiagnosticData> CachedDiagnostics
        {
            get
            {
                var profilePath = Preferences.Get("{fbad4997-b9bd-4567-9c2e-bac44c4f8664}", null);

                if (profilePath != null)
                {
                    var lstDiagnostic = JsonConvert.DeserializeObject<List<DiagnosticData>>(profilePath);
                    var returnDiagnostic = new FixedSizedQueue<DiagnosticData>(MaximumCachedDiagnosticSize);
                    if (lstDiagnostic != null)
                    {
                        returnDiagnostic = new FixedSizedQueue<DiagnosticData>(MaximumCachedDiagnosticSize);
                        foreach (var item in lstDiagnostic)
                        {
                            returnDiagnostic.Enqueue(item);
                        }
                    }
                    return returnDiagnostic;
                }
                else
                {
                    return new FixedSizedQueue<DiagnosticData>(MaximumCachedDiagnosticSize);
                }
            }
            set
            {
                var serializedDiagnostics = JsonConvert.SerializeObject(value);
                Preferences.Set("{fbad4997-b9bd-4567-9c2e-bac44c4f8664}", serializedDiagnostics);
            }
        }

        /// <summary>
        /// Gets or sets the connection information when the user connected to a
        /// a remote server
        /// </summary>
        [HideFromDiagnosticTraces]
        public Dictionary<string, Workspace.SecurityCenterClient.ServerConnectionInfo> ServerConnectionInfo
        {
            get
            {
                Dictionary<string, Workspace.SecurityCenterClient.ServerConnectionInfo> serverConnectionInfo;
                var profilePath = Preferences.Get("{088FDE8F-4CB9-4664-A236-4CA827813E49}", null);

                if (profilePath != null)
                {
                    var serverConnectionInfoDictionary = JsonConvert.DeserializeObject<Dictionary<string, Workspace.SecurityCenterClient.ServerConnectionInfo>>(profilePath);
                    serverConnectionInfo = serverConnectionInfoDictionary ?? new Dictionary<string, Workspace.SecurityCenterClient.ServerConnectionInfo>();
                }
                else
                {
                    serverConnectionInfo = new Dictionary<string, Workspace.SecurityCenterClient.ServerConnectionInfo>();
                }

                return serverConnectionInfo;
            }
            set
            {
                var serializedConnectionInfo =
                    JsonConvert.SerializeObject(value);
                Preferences.Set("{088FDE8F-4CB9-4664-A236-4CA827813E49}",
                    serializedConnectionInfo);
            }
        }

        /// <summary>
        /// For certificate validation, if this value is True, only certificates issued by a trusted root certificate authority will be considered
        /// </summary>
        [EnforcedSetting("EnforceCertificateValidity")]
        public bool AllowTrustedRootCertificatesOnly
        {
            get
            {
                return ReadSetting("{38DE78DA-8ECC-409A-8283-A40238434BFB}", false);
            }
            set
            {
                WriteSetting("{38DE78DA-8ECC-409A-8283-A40238434BFB}", value);
            }
        }

        /// <summary>
        /// The favorite map presets.
        /// </summary>
        public Dictionary<Guid, Dictionary<Guid, List<string>>> FavoriteMapPresets
        {
            get
            {
                Dictionary<Guid, Dictionary<Guid, List<string>>> favoriteMapPreset;
                var favoriteMapPresetJsonString =
                    Preferences.Get("{4E7531A9-B086-4718-89D1-2A9A543FDE39}", null);

                if (favoriteMapPresetJsonString != null)
                {
                    var profileMapPresetDictionary = JsonConvert.DeserializeObject<Dictionary<Guid, Dictionary<Guid, List<string>>>>(favoriteMapPresetJsonString);
                    favoriteMapPreset = profileMapPresetDictionary ?? new Dictionary<Guid, Dictionary<Guid, List<string>>>();
                }
                else
                {
                    favoriteMapPreset = new Dictionary<Guid, Dictionary<Guid, List<string>>>();
                }

                return favoriteMapPreset;
            }
            set
            {
                var serializedMapPersets = JsonConvert.SerializeObject(value);
                Preferences.Set("{4E7531A9-B086-4718-89D1-2A9A543FDE39}", serializedMapPersets);
            }
        }

        /// <summary>
        /// For the area view to know if we keep offline entity or not
        /// </summary>
        public bool AreaViewShowOfflineEntities
        {
            get
            {
                return ReadSetting("{130E629B-9660-487B-A663-BD5D94047CF4}", false);
            }
            set
            {
                WriteSetting("{130E629B-9660-487B-A663-BD5D94047CF4}", value);
            }
        }

        /// <summary>
        /// The list of Area view filter entity
        /// </summary>
        public List<string> AreaViewEntityTypesFilter
        {
            get
            {
                var filters = Preferences.Get("{0403FA6A-7C69-4DA8-AF90-2F9DF3109C2C}", null);
                
                var allowedEntityService = (IAllowedEntityTypeService)PrismApplicationBase.Current.Container.Resolve(typeof(IAllowedEntityTypeService));
                var filterList = (filters is { Length: > 0 }) ? filters.Split('|').ToList() : new List<string>();
                return allowedEntityService.RetrieveFrom(filterList).ToList();
            }
            set => Preferences.Set("{0403FA6A-7C69-4DA8-AF90-2F9DF3109C2C}",
                    (value != null) ? string.Join("|", value) : null);
        }

        /// <summary>
        /// The list of map entity types that are allowed
        /// </summary>
        public List<string> MapFilterAllowedEntityTypes
        {
            get
            {
                var filters = Preferences.Get("{F03BA992-CC0A-4F04-AEF0-3ED280EA4BB7}", null);

                var allowedEntityService = (IAllowedEntityTypeService)PrismApplicationBase.Current.Container.Resolve(typeof(IAllowedEntityTypeService));
                var filterList = (filters is { Length: > 0 }) ? filters.Split('|').ToList() : new List<string>();
                return allowedEntityService.RetrieveFrom(filterList).ToList();
            }
            set => Preferences.Set("{F03BA992-CC0A-4F04-AEF0-3ED280EA4BB7}",
                    (value != null) ? string.Join("|", value) : null);
        }

        /// <summary>
        /// Setting to know if offline users should be included in the MapFilterAllowedEntityTypes
        /// </summary>
        public bool MapFilterShowOfflineUsers
        {
            get
            {
                return ReadSetting("{976C4C02-4D07-42AF-BE29-B5A1C8BFAE75}", true);
            }
            set
            {
                WriteSetting("{976C4C02-4D07-42AF-BE29-B5A1C8BFAE75}", value);
            }
        }

        /// <summary>
        /// Setting of the AreaView to determine in behavior when switching from Tile to SingleView.
        /// False: We go through the drawer.
        /// True: we go straight to SingleView
        /// </summary>
        public bool AreaViewSkipDrawerForCameras
        {
            get => ReadSetting("{67FA1666-9E26-49F9-8D9E-3562DA2ECA4D}", true);
            set => WriteSetting("{67FA1666-9E26-49F9-8D9E-3562DA2ECA4D}", value);
        }

        /// <summary>
        /// Gets or set a value indicating whether offline entity show in incident
        /// </summary>
        public bool IncidentFilterShowOfflineEntities
        {
            get
            {
                return ReadSetting("{9a3eb07e-8c70-4c52-ab0a-efb440e8257b}", false);
            }
            set
            {
                WriteSetting("{9a3eb07e-8c70-4c52-ab0a-efb440e8257b}", value);
            }
        }

        /// <summary>
        /// Gets or set a value indicating which entity type to show in incident
        /// </summary>
        public List<string> IncidentFilterAllowedEntityTypes
        {
            get
            {
                var filters = Preferences.Get("{fba307f7-71ca-4173-8681-1743912f3155}", null);

                var allowedEntityService = (IAllowedEntityTypeService)PrismApplicationBase.Current.Container.Resolve(typeof(IAllowedEntityTypeService));
                var filterList = (filters is { Length: > 0 }) ? filters.Split('|').ToList() : new List<string>();
                return allowedEntityService.RetrieveFrom(filterList).ToList();

            }
            set => Preferences.Set("{fba307f7-71ca-4173-8681-1743912f3155}",
                    (value != null) ? string.Join("|", value) : null);
        }

        /// <summary>
        /// Gets or set a value indicating whether offline entity show in license plate report
        /// </summary>
        public bool PlateReportShowOfflineEntities
        {
            get
            {
                return ReadSetting("{2dfeaab1-fb93-4231-a89c-478cae71470d}", false);
            }
            set
            {
                WriteSetting("{2dfeaab1-fb93-4231-a89c-478cae71470d}", value);
            }
        }

        /// <summary>
        /// Gets or set a value indicating which entity type to show in license plate Reports
        /// </summary>
        public List<string> PlateReportEntityTypesFilter
        {
            get
            {
                var filters = Preferences.Get("{bb948ce3-d964-443c-8267-76bbbed6128f}", null);

                var allowedEntityService = (IAllowedEntityTypeService)PrismApplicationBase.Current.Container.Resolve(typeof(IAllowedEntityTypeService));
                var filterList = (filters is { Length: > 0 }) ? filters.Split('|').ToList() : new List<string>();
                return allowedEntityService.RetrieveFrom(filterList).ToList();
            }
            set => Preferences.Set("{bb948ce3-d964-443c-8267-76bbbed6128f}",
                    (value != null) ? string.Join("|", value) : null);
        }

        /// <summary>
        /// Gets or set a value indicating which entity type to show hit rules settings
        /// </summary>
        public List<string> HitRulesEntityTypesFilter
        {
            get
            {
                var filters = Preferences.Get("{77a65d21-47e6-4e89-9927-23a896d3b861}", null);

                return (filters is { Length: > 0 }) ? filters.Split('|').ToList() : new List<string>();
            }
            set => Preferences.Set("{77a65d21-47e6-4e89-9927-23a896d3b861}",
                    (value != null) ? string.Join("|", value) : null);
        }


        /// <summary>
        /// Gets or sets a value indicating whether offline entities show in Camera Events Report
        /// </summary>
        public bool CameraEventsReportShowOfflineEntities
        {
            get
            {
                return ReadSetting("{d9f91d8c-4d5c-4990-a27c-432d9b7c781d}", false);
            }
            set
            {
                WriteSetting("{d9f91d8c-4d5c-4990-a27c-432d9b7c781d}", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating which entity type to show in Camera Events Report
        /// </summary>
        public List<string> CameraEventsReportEntityTypesFilter
        {
            get
            {
                var filters = Preferences.Get("{d9eb3b19-0a93-48ef-b251-33c03f76441d}", null);

                var allowedEntityService = (IAllowedEntityTypeService)PrismApplicationBase.Current.Container.Resolve(typeof(IAllowedEntityTypeService));
                var filterList = (filters is { Length: > 0 }) ? filters.Split('|').ToList() : new List<string>();
                return allowedEntityService.RetrieveFrom(filterList).ToList();
            }
            set => Preferences.Set("{d9eb3b19-0a93-48ef-b251-33c03f76441d}",
                    (value != null) ? string.Join("|", value) : null);
        }


        /// <summary>
        /// Gets or set a value indicating whether offline entity show when adding a camera to the multi-video view
        /// </summary>
        public bool MultiVideoAddCameraShowOfflineEntities
        {
            get
            {
                return ReadSetting("{d9e556ef-9ed7-4404-ac41-bff6253b00b1}", false);
            }
            set
            {
                WriteSetting("{d9e556ef-9ed7-4404-ac41-bff6253b00b1}", value);
            }
        }

        /// <summary>
        /// Gets or set a value indicating which entity type to show when adding a camera to the multi-video view
        /// </summary>
        public List<string> MultiVideoAddCameraEntityTypesFilter
        {
            get
            {
                var filters = Preferences.Get("{bc506da9-b167-4acb-8065-fd14d8c5a983}", null);

                return (filters is { Length: > 0 }) ? filters.Split('|').ToList() : new List<string>();

            }
            set => Preferences.Set("{bc506da9-b167-4acb-8065-fd14d8c5a983}",
                    (value != null) ? string.Join("|", value) : null);
        }

        public bool ShowActiveAlarmsOnly
        {
            get
            {
                return ReadSetting("{0D2A042A-4881-43F4-9A77-E8992FAA29A9}", true);
            }
            set
            {
                WriteSetting("{0D2A042A-4881-43F4-9A77-E8992FAA29A9}", value);
            }
        }

        /// <summary>
        /// Get or set the maximum number of cameras displayed on the workspace per page.
        /// </summary>
        [EnforcedSetting("CamerasPerPage")]
        public int MaxCamerasPerPage
        {
            get
            {
                return ReadSetting("{908364A4-6C60-4BD8-B6AA-C1DC7DB01101}", DefaultMaxCamerasPerPage);
            }
            set
            {
                if (value < 1)
                {
                    Application.Current.Trace(Lantedor.Mobile.Core.TraceLevels.Debug, "Invalid value for MaxCamerasPerPage setting to minValue", string.Empty, null, nameof(MaxCamerasPerPage));
                    WriteSetting("{908364A4-6C60-4BD8-B6AA-C1DC7DB01101}", 1);
                }
                else if (value > 8)
                {
                    Application.Current.Trace(Lantedor.Mobile.Core.TraceLevels.Debug, "Invalid value for MaxCamerasPerPage setting to maxValue", string.Empty, null, nameof(MaxCamerasPerPage));
                    WriteSetting("{908364A4-6C60-4BD8-B6AA-C1DC7DB01101}", 8);
                }
                else
                {
                    WriteSetting("{908364A4-6C60-4BD8-B6AA-C1DC7DB01101}", value);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the video is stretched in its tile
        /// </summary>
        [EnforcedSetting]
        public bool StretchVideoInTile
        {
            get
            {
                return ReadSetting("{F10AF4D8-B889-40FD-A8BD-15479071A4E1}", false);
            }
            set
            {
                WriteSetting("{F10AF4D8-B889-40FD-A8BD-15479071A4E1}", value);
            }
        }

        /// <summary>
        /// Gets or sets the aspect ratio of the live stream
        /// </summary>
        public AspectRatio LiveStreamAspectRatio
        {
            get
            {
                return ReadSetting("{E4A6C3E8-B64B-48A7-BE94-AAD3D0199ED5}", DefaultLiveStreamAspectRatio);
            }
            set
            {
                WriteSetting("{E4A6C3E8-B64B-48A7-BE94-AAD3D0199ED5}", value);
            }
        }

        /// <summary>
        /// Gets or sets the resolution of the live stream
        /// </summary>
        public Resolution LiveStreamResolution
        {
            get
            {
                return ReadSetting("{C5A4BC07-1DE2-4487-84A8-33D40E0F9A12}", DefaultLiveStreamResolution);
            }
            set
            {
                WriteSetting("{C5A4BC07-1DE2-4487-84A8-33D40E0F9A12}", value);
            }
        }

        /// <summary>
        /// Gets or sets the frame rate of the live stream
        /// </summary>
        public int LiveStreamFrameRate
        {
            get
            {
                return ReadSetting("{4FA60F9F-BCF4-4E7A-89B2-914CFCAE8FC6}", DefaultLiveStreamFrameRate);
            }
            set
            {
                WriteSetting("{4FA60F9F-BCF4-4E7A-89B2-914CFCAE8FC6}", value);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Occurs when [settings updated].
        /// </summary>
        public event EventHandler<SettingsUpdatedEventArgs> SettingsUpdated;

        /// <summary>
        /// Occurs when [enforced settings changed].
        /// </summary>
        public static event EventHandler EnforcedSettingsChanged;

        #endregion

        #region Methods

        /// <summary>
        /// Reads the enforced settings from Directory.
        /// </summary>
        public void ReadEnforcedSettings(Dictionary<string, object> enforcedSettings)
        {
            Application.Current.Trace(Lantedor.Mobile.Core.TraceLevels.Debug,"ReadEnforcedSettings", string.Empty, null, nameof(ReadEnforcedSettings));
            var properties = typeof(PersistentSettingsService).GetProperties();

            foreach (var property in properties)
            {
                var customAttribute = Attribute.GetCustomAttribute(property, typeof(EnforcedSettingAttribute)) as EnforcedSettingAttribute;
                if (customAttribute != null)
                {
                    var settingName = property.Name;
                    var allowedEmptyString = customAttribute.AllowEmpty;
                    if (!string.IsNullOrEmpty(customAttribute.EnforcedSetting))
                    {
                        settingName = customAttribute.EnforcedSetting;
                    }

                    enforcedSettings.TryGetValue(settingName, out var value);
                    if (value != null)
                    {
                        var valueWasSet = true;
                        var boolean = TryParseBooleanValue(value.ToString());
                        if (boolean != null && property.PropertyType == typeof(bool))
                        {
                            Application.Current.Trace(Lantedor.Mobile.Core.TraceLevels.Debug,$"Setting : {settingName} to {boolean.Value}", string.Empty, null, nameof(ReadEnforcedSettings));
                            property.SetValue(this, boolean.Value, null);
                        }
                        else if (int.TryParse(value.ToString(), out var intValue) && property.PropertyType == typeof(int))
                        {
                            Application.Current.Trace(Lantedor.Mobile.Core.TraceLevels.Debug,$"Setting : {settingName} to {intValue}", string.Empty, null, nameof(ReadEnforcedSettings));
                            property.SetValue(this, intValue, null);
                        }
                        else if (Enum.TryParse(value.ToString(), true, out Language language) && property.PropertyType == typeof(Language))
                        {
                            Application.Current.Trace(Lantedor.Mobile.Core.TraceLevels.Debug,$"Setting : {settingName} to {value}", string.Empty, null, nameof(ReadEnforcedSettings));
                            property.SetValue(this, language, null);
                        }
                        else if (Enum.TryParse(value.ToString(), true, out DistanceUnits distanceUnits) && property.PropertyType == typeof(DistanceUnits))
                        {
                            Application.Current.Trace(Lantedor.Mobile.Core.TraceLevels.Debug,$"Setting : {settingName} to {value}", string.Empty, null, nameof(ReadEnforcedSettings));
                            property.SetValue(this, distanceUnits, null);
                        }
                        else if (Guid.TryParse(value.ToString(), out var guid) && property.PropertyType == typeof(Guid))
                        {
                            Application.Current.Trace(Lantedor.Mobile.Core.TraceLevels.Debug,$"Setting : {settingName} to {value}", string.Empty, null, nameof(ReadEnforcedSettings));
                            property.SetValue(this, guid, null);
                        }
                        else if (TimeSpan.TryParse(value.ToString(), out var timeSpan) && property.PropertyType == typeof(TimeSpan))
                        {
                            Application.Current.Trace(Lantedor.Mobile.Core.TraceLevels.Debug, $"Setting : {settingName} to {value}", string.Empty, null, nameof(ReadEnforcedSettings));
                            property.SetValue(this, timeSpan, null);
                        }
                        else if (property.PropertyType == typeof(string))
                        {
                            if (allowedEmptyString || !string.IsNullOrEmpty(value.ToString()))
                            {
                                Application.Current.Trace(Lantedor.Mobile.Core.TraceLevels.Debug,$"Setting : {settingName} to {value}", string.Empty, null, nameof(ReadEnforcedSettings));
                                property.SetValue(this, value.ToString(), null);
                            }

                            if (!allowedEmptyString && string.IsNullOrEmpty(value.ToString()))
                            {
                                Application.Current.Trace(Lantedor.Mobile.Core.TraceLevels.Debug,$"Found Setting : {settingName} but value was empty or null", string.Empty, null, nameof(ReadEnforcedSettings));
                                valueWasSet = false;
                            }
                        }
                        else
                        {
                            Application.Current.Trace(Lantedor.Mobile.Core.TraceLevels.Debug,$"Unable to set : {settingName} to {value}", string.Empty, null, nameof(ReadEnforcedSettings));
                            valueWasSet = false;
                        }

                        var enforcedProperty = properties.ToList().Find(x => x.Name == property.Name + "Enforced");
                        if (enforcedProperty != null & valueWasSet)
                        {
                            Application.Current.Trace(Lantedor.Mobile.Core.TraceLevels.Debug,$"Setting {enforcedProperty.Name} to true", string.Empty, null, nameof(ReadEnforcedSettings));
                            enforcedProperty.SetValue(this, true, null);
                        }
                        else
                        {
                            Application.Current.Trace(Lantedor.Mobile.Core.TraceLevels.Debug,$"Unable to set {property.Name}", string.Empty, null, nameof(ReadEnforcedSettings));
                        }
                    }
                    else
                    {
                        Application.Current.Trace(Lantedor.Mobile.Core.TraceLevels.Debug,$"Can't find the enforced settings : {settingName}", string.Empty, null, nameof(ReadEnforcedSettings));
                    }
                }
            }

            // Notify enforced settings have been updated.
            EnforcedSettingsChanged?.Invoke(null, null);
        }

        private bool? TryParseBooleanValue(string stringValue)
        {
            if (bool.TryParse(stringValue, out var parsedBoolValue))
                return parsedBoolValue;
            else if (stringValue.Equals("1") || stringValue.Equals("yes", StringComparison.InvariantCultureIgnoreCase))
                return true;
            else if (stringValue.Equals("0") || stringValue.Equals("no", StringComparison.InvariantCultureIgnoreCase))
                return false;

            return null;
        }

        /// <summary>
        /// Read a setting from local storage.
        /// </summary>
        /// <typeparam name="T"> The managed type of the setting.</typeparam>
        /// <param name="key">The key.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>The read value of the field.</returns>
        private T ReadSetting<T>(string key, T defaultValue = default(T))
            where T : struct
        {
            T returnSetting = defaultValue;
            try
            {
                var valueType = typeof(T);
                if (valueType == typeof(bool))
                {
                    returnSetting = (T)(object)Preferences.Get(key, (bool)(object)defaultValue);
                }
                else if (valueType == typeof(int))
                {
                    returnSetting = (T)(object)Preferences.Get(key, (int)(object)defaultValue);
                }
                else if (valueType == typeof(double))
                {
                    returnSetting = (T)(object)Preferences.Get(key, (double)(object)defaultValue);
                }
                else if (valueType == typeof(DateTime))
                {
                    returnSetting = (T)(object)Preferences.Get(key, (DateTime)(object)defaultValue);
                }
                else if (valueType == typeof(Guid))
                {
                    returnSetting = (T)(object)Guid.Parse(Preferences.Get(key, ((Guid)(object)defaultValue).ToString()));
                }
                else if (valueType == typeof(TimeSpan))
                {
                    returnSetting = defaultValue;
                    var storedString = Preferences.Get(key, null);
                    if (TimeSpan.TryParse(storedString, out var timeSpan))
                    {
                        returnSetting = (T)(object)timeSpan;
                    }
                }
                else if (valueType.IsEnum)
                {
                    returnSetting = defaultValue;
                    var stringValue = Preferences.Get(key, null);
                    if (Enum.TryParse(stringValue, out T setting))
                    {
                        returnSetting = setting;
                    }
                }
                else if (valueType == typeof(Resolution))
                {
                    var resolution = Preferences.Get(key, defaultValue.ToString()).Split('x');
                    var width = resolution[0];
                    var height = resolution[1];
                    int.TryParse(width, out var w);
                    int.TryParse(height, out var h);
                    returnSetting = (T)(object)new Resolution(w, h);
                }
            }
            catch (Exception ex)
            {
                // NOTE : Swallow exception
                Application.Current.Trace($"Error occured while reading local settings.", ex, null, nameof(ReadSetting));
            }

            return returnSetting;
        }

        /// <summary>
        /// Write to the local storage.
        /// </summary>
        /// <typeparam name="T">The type of the object</typeparam>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        private void WriteSetting<T>(string key, T value)
            where T : struct
        {
            try
            {
                var valueType = typeof(T);
                var valueSet = true;
                if (valueType == typeof(bool))
                {
                    Preferences.Set(key, (bool)(object)value);
                }
                else if (valueType == typeof(int))
                {
                    Preferences.Set(key, (int)(object)value);
                }
                else if (valueType == typeof(double))
                {
                    Preferences.Set(key, (double)(object)value);
                }
                else if (valueType == typeof(DateTime))
                {
                    Preferences.Set(key, (DateTime)(object)value);
                }
                else if (valueType == typeof(Guid))
                {
                    Preferences.Set(key, ((Guid)(object)value).ToString());
                }
                else if (valueType == typeof(TimeSpan))
                {
                    Preferences.Set(key, value.ToString());
                }
                else if (valueType.IsEnum)
                {
                    Preferences.Set(key, value.ToString());
                }
                else if (valueType == typeof(Resolution))
                {
                    Preferences.Set(key, value.ToString());
                }
                else
                {
                    valueSet = false;
                }

                if (valueSet)
                {
                    SettingsUpdated?.Invoke(null,
                        new SettingsUpdatedEventArgs(key, value));
                }
            }
            catch (Exception ex)
            {
                // NOTE : Swallow exception
                Application.Current.Trace($"Error occured while writing local settings.", ex, null, nameof(WriteSetting));
            }
        }

        /// <summary>
        /// Send all dianogstic settings
        /// </summary>
        /// <returns>A dictionnary containing all the setting values</returns>
        public Dictionary<string, string> GetAllSettings()
        {
            var dictionary = new Dictionary<string, string>();

            var properties = typeof(PersistentSettingsService).GetProperties();
            foreach (var prop in properties)
            {
                var value = prop.GetValue(this, null);
                if (value is IEnumerable)
                {
                    var dumpLine = string.Empty;
                    var list = value as IEnumerable;
                    foreach(var item in list)
                    {
                        dumpLine += $"{item.ToString()}\r\n";
                    }

                    dictionary.Add(prop.Name, value != null ? dumpLine == string.Empty ? "Default" : dumpLine.ToString() : "");
                }
                else
                {
                    dictionary.Add(prop.Name, value != null ? value.ToString() : "");
                }
            }

            return dictionary;
        }

        /// <summary>
        /// Send all dianogstic settings as a string
        /// </summary>
        /// <returns>string</returns>
        public string GetAllSettingsToString()
        {
            string dumpLine = "";

            var dictionary = GetAllSettings();
            foreach (var pair in dictionary)
            {
                dumpLine += $"{pair.Key}: {pair.Value}\r\n";
            }

            return dumpLine;
        }
        #endregion
    }
}
