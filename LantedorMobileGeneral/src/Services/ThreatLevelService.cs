/*
 * Keeps the list of threat levels and the active level in step with the Security Center system
 * configuration. When logged on, InitializeAsync builds an entity monitor that watches the
 * configuration's ThreatLevel field and refreshes on every change. Each refresh reloads the levels
 * ordered by Level, marks the active one, recolors the theme and sends a SelectedThreatLevelChange
 * message. SetActiveThreatLevelAsync only writes the new level to the configuration; the list
 * follows through a refresh. A disconnect drops the monitor and resets the theme, while
 * IsRefreshing, LastRefreshed and Refreshed let bindings follow progress.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Sdk.Rest.Client.Client.Enumerations;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using static Lantedor.Sdk.Rest.Client.Client.SecurityCenterClient;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Queries;
using Xamarin.Forms;

namespace Lantedor.Mobile.General.Services
{
	[Lantedor.Workspace.Attributes.FeatureAvailability("{B8F5CFA9-0C2D-4E3A-9F78-4CB4FCAFBEF0}")]
	public sealed class ThreatLevelService : Bindable, IThreatLevelService
	{
		#region Fields
		private readonly Lantedor.Mobile.Interfaces.Services.IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
		private readonly Lantedor.Mobile.Core.Services.IPageDialogService _pageDialogService;
		private readonly ObservableCollection<Lantedor.Mobile.Interfaces.Data.ThreatLevelModel> _threatLevels = new ObservableCollection<Lantedor.Mobile.Interfaces.Data.ThreatLevelModel>();
		/// <summary>
		/// Null until InitializeAsync builds it while logged on, and set back to null on disconnect
		/// so the next connection builds a fresh one.
		/// </summary>
		private IEntityCacheTask _entityCache = null;

		private bool _isRefreshing;
		private DateTime _lastRefreshed;
		private Lantedor.Mobile.Interfaces.Data.ThreatLevelModel _selectedThreatLevel;
		#endregion

		#region Properties
		public bool IsRefreshing
		{
			get
			{
				return _isRefreshing;
			}
			private set
			{
				SetProperty(ref _isRefreshing, value);
			}
		}

		public DateTime LastRefreshed
		{
			get
			{
				return _lastRefreshed;
			}
			private set
			{
				SetProperty(ref _lastRefreshed, value);
			}
		}

		public Lantedor.Mobile.Interfaces.Data.ThreatLevelModel SelectedThreatLevel
		{
			get
			{
				return _selectedThreatLevel;
			}
			private set
			{
				SetProperty(ref _selectedThreatLevel, value);
			}
		}

		public ObservableCollection<Lantedor.Mobile.Interfaces.Data.ThreatLevelModel> ThreatLevels => _threatLevels;
		#endregion

		#region Events
		public event EventHandler Refreshed;
		#endregion

		#region Constructor
		public ThreatLevelService(Lantedor.Mobile.Interfaces.Services.IWorkspaceSecurityCenterClient scClient, Lantedor.Mobile.Core.Services.IPageDialogService pageDialogService)
		{
			_workspaceSecurityCenterClient = scClient;
			_pageDialogService = pageDialogService;

			_workspaceSecurityCenterClient.Connected += OnClientConnected;
			_workspaceSecurityCenterClient.Disconnected += OnClientDisconnected;

			// The constructor returns before the first load finishes; the Connected handler runs
			// InitializeAsync again on each new connection.
			InitializeAsync().FireAndForget();
		}
		#endregion

		#region Methods
		/// <summary>
		/// Refreshes this instance, synchronous wrapper for refresh async.
		/// </summary>
		/// <returns></returns>
		public Task<bool> RefreshAsync()
		{
			// Off the main thread, the refresh is started on the main thread, because it changes
			// the bound collection and properties, and the refresh task it produced is returned.
			if (Device.IsInvokeRequired)
			{
				return Lantedor.Mobile.Windows.Controls.Extensions.BeginInvokeOnMainThreadAsync(() => RefreshAsyncImp()).Result;
			}
			return RefreshAsyncImp();
		}

		/// <summary>
		/// Sets the active threat level.
		/// </summary>
		/// <param name="threatLevelId">Threat level identifier.</param>
		public async Task<bool> SetActiveThreatLevelAsync(Guid threatLevelId)
		{
			// Refused while a refresh is running: the method returns false without writing
			// anything.
			if (IsRefreshing) return false;
			bool success = false;

			try
			{
				// Builds a local system configuration entity to carry the new level in an update.
				// If none is created, the method returns false without showing an error.
				SystemConfigurationEntity systemConfiguration = _workspaceSecurityCenterClient.CreateLocalEntity<SystemConfigurationEntity>(Guids.SystemConfiguration);
				if (systemConfiguration != null)
				{
					systemConfiguration.ThreatLevel = threatLevelId;

					await _workspaceSecurityCenterClient.UpdateAsync(systemConfiguration);
					success = true;
				}
			}
			catch (Exception e)
			{
				global::Xamarin.Forms.Application.Current.Trace(TraceLevels.Information, $"An error occurred while tring to set active threat level {threatLevelId}", e, this);
				// The failure is both traced and shown to the user; DisplayError posts the dialog
				// to the main thread.
				DisplayError("Unable to set the threat level. Please contact your administrator.");
				success = false;
			}

			return success;
		}

		private async Task InitializeAsync()
		{
			try
			{
				// The null check keeps a repeated call or reconnection from building a second
				// monitor with duplicate field watches.
				if (_workspaceSecurityCenterClient.IsLoggedOn && _entityCache == null)
				{
					_entityCache = _workspaceSecurityCenterClient.BuildEntityMonitor();
					_entityCache.AddEntityTypeMask(EntityTypes.SystemConfigurations, new FieldList(new string[] { "ThreatLevel" }));

					var sysConfig = await _entityCache.GetEntityAsync<SystemConfigurationEntity>(Lantedor.Sdk.Rest.Client.Client.Enumerations.Guids.SystemConfiguration, true);
					// Any change of the active level, whether made through this service or
					// elsewhere, reloads the whole list.
					await _entityCache.DetectFieldChangeAsync<Guid>(() => sysConfig.ThreatLevel, async (entity, newValue, oldValue) =>
					{
						await RefreshAsync();
					});
				}

				// Runs on every call, even when the monitor already exists.
				await RefreshAsync();
			}
			catch (Exception e)
			{
				global::Xamarin.Forms.Application.Current.Trace("Threat level service failed to initialize", e);
			}
		}

		private void DisplayError(string message)
		{
			Action displayError = () =>
			{
				// The alert task is not awaited, so DisplayError returns as soon as the dialog is
				// queued.
				_pageDialogService.DisplayAlertAsync("Error", message, "Close");
			};
			Device.BeginInvokeOnMainThread(displayError);
		}

		private void OnRefreshed()
		{
			Refreshed?.Invoke(this, EventArgs.Empty);
		}

		private async Task<bool> RefreshAsyncImp()
		{
			IsRefreshing = true;
			if (!_workspaceSecurityCenterClient.IsLoggedOn)
			{
				return false;
			}

			bool success;
			try
			{
				// The selection and list are emptied before loading, so they stay empty if the
				// query fails.
				SelectedThreatLevel = null;
				_threatLevels.Clear();

				// Read through the entity monitor built in InitializeAsync; if the monitor is
				// null, the resulting exception is caught below and the refresh reports false.
				var currentLevel = await RetrieveCurrentThreatLevel();

				EntityQuery query = new EntityQuery();
				query.EntityTypes.Add(EntityTypes.ThreatLevels);
				query.Fields.Add("Color");
				query.Fields.Add("Level");

				List<ThreatLevelEntity> threatLevels = await _workspaceSecurityCenterClient.GetEntitiesAsync<ThreatLevelEntity>(query);
				if (threatLevels != null && threatLevels.Count > 0)
				{
					// Levels are added in ascending Level order; entities for which
					// ThreatLevelModel.Create returns null are skipped.
					foreach (var threatLevel in threatLevels.OrderBy(x => x.Level))
					{
						var model = ThreatLevelModel.Create(threatLevel);
						if (model != null)
						{
							_threatLevels.Add(model);
						}
					}
				}

				SelectThreatLevel(currentLevel);
				success = true;
			}
			catch (Exception ex)
			{
				global::Xamarin.Forms.Application.Current.Trace("Error occured when querying threat levels", ex);
				success = false;
			}
			finally
			{
				// Runs on both success and failure, so LastRefreshed (UTC) updates and Refreshed
				// fires even when the query threw.
				IsRefreshing = false;
				LastRefreshed = DateTime.UtcNow;
				OnRefreshed();
			}

			return success;
		}

		private async Task<Guid> RetrieveCurrentThreatLevel()
		{
			Guid currentLevel = Guid.Empty;
			var systemConfiguration = await _entityCache.GetEntityAsync<SystemConfigurationEntity>(Guids.SystemConfiguration, true);
			if (systemConfiguration != null)
			{
				currentLevel = systemConfiguration.ThreatLevel;
			}

			return currentLevel;
		}

		private void SelectThreatLevel(Guid currentLevel)
		{
			// After a refresh clears the selection, SelectedThreatLevel?.Id is null, so this test
			// passes on every refresh, even when currentLevel is Guid.Empty.
			if (currentLevel != SelectedThreatLevel?.Id && _threatLevels != null)
			{
				// When no loaded level matches, SelectedThreatLevel stays null and IsSelected is
				// cleared on every item.
				SelectedThreatLevel = _threatLevels.FirstOrDefault(x => x.Id == currentLevel);
				foreach (var threatLevelModel in _threatLevels)
				{
					threatLevelModel.IsSelected = threatLevelModel.Id == SelectedThreatLevel?.Id;
				}

				// ThreatLevelModel.None counts as no level. The message carries false when the
				// level's color overrides the theme and true when the default color is restored.
				if (SelectedThreatLevel != null && SelectedThreatLevel != ThreatLevelModel.None)
				{
					ThemeService.OverrideMainColor(SelectedThreatLevel.Color);
					MessagingCenter.Send(this, "SelectedThreatLevelChange", false);
				}
				else
				{
					ThemeService.ResetMainColor();
					MessagingCenter.Send(this, "SelectedThreatLevelChange", true);
				}
			}
		}
		#endregion

		#region Event Handlers
		private void OnClientConnected(object sender, Lantedor.Mobile.Interfaces.Services.ConnectedEventArgs e)
		{
			InitializeAsync().FireAndForget();
		}

		private void OnClientDisconnected(object sender, Lantedor.Mobile.Interfaces.Services.DisconnectedEventArgs disconnectedEventArgs)
		{
			// Disposing and clearing the monitor lets the next Connected event build a new one
			// through InitializeAsync.
			_entityCache?.Dispose();
			_entityCache = null;
			// The theme reset and message run on the main thread, matching where SelectThreatLevel
			// applies them during a refresh.
			Device.BeginInvokeOnMainThread(() =>
			{
				ThemeService.ResetMainColor(true);
				MessagingCenter.Send(this, "SelectedThreatLevelChange", true);
			});
		}

		#endregion

		#region IDisposable

		/// <summary>
		/// Detaches the connection handlers, so the service stops reinitializing on reconnects, and
		/// disposes the monitor.
		/// </summary>
		public void Dispose()
		{
			if (_workspaceSecurityCenterClient != null)
			{
				_workspaceSecurityCenterClient.Connected -= OnClientConnected;
				_workspaceSecurityCenterClient.Disconnected -= OnClientDisconnected;
			}
			_entityCache?.Dispose();
			_entityCache = null;
		}

		#endregion
	}
}
