/*
 * Drives the drawer widget for a correlated datum shown on the map. SetManagedItem takes a
 * DatumMapObject and stores its datum and whether it is event-based. Setting Datum runs Refresh,
 * which asks the formatting service for header, description, caption fields and icon, and builds a
 * DatumViewerViewModel from them. ExecuteAction then uses that viewer model to open a details
 * page, but only for event-based objects.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DryIoc;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Correlation.Common;
using Lantedor.Mobile.Correlation.Controls.ViewModels;
using Lantedor.Mobile.Correlation.Maps;
using static Lantedor.Mobile.Correlation.Pages.Pages;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Sdk.Rest.Client.Helpers;
using FieldValue = Lantedor.Mobile.Interfaces.Data.FieldValue;
using static Lantedor.Mobile.Interfaces.Pages;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Widgets.ViewModels;
using Lantedor.Plugins.Correlation.DatumVisualization;
using Lantedor.Plugins.Correlation.Models;
using Prism.Mvvm;
using Xamarin.Forms;

namespace Lantedor.Mobile.Correlation.Components.Widgets.ViewModels
{
    public sealed class DatumWidgetViewModel : WidgetViewModel
    {
        #region Fields

        private CorrelatedDatum _datum;
        private DatumMapObject _mapObject;
        private string _description;
        private ImageSource _icon;
        /// <summary>
        /// Built anew by each Refresh that has a non-null datum; until then it is null, and
        /// launching details does nothing.
        /// </summary>
        private DatumViewerViewModel _datumViewModel;
        /// <summary>
        /// True only when the current map object is event-based; it gates the details navigation in
        /// ExecuteAction.
        /// </summary>
        private bool _supportDetails;

        private readonly IContainer _container;
        private readonly IDatumFormattingService _datumFormattingService;
        private readonly Core.Services.INavigationService _navigationService;
        private readonly Core.Services.IToastMessageService _toastService;

        #endregion

        #region Properties

        public override bool CanExecuteAction => false;

        public CorrelatedDatum Datum
        {
            get => _datum;
            set => SetProperty(ref _datum, value, OnDatumChanged);
        }

        public DatumViewerViewModel DatumViewModel
        {
            get => _datumViewModel;
            set => SetProperty(ref _datumViewModel, value, OnDatumViewModelChanged);
        }

        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        public ImageSource Icon
        {
            get => _icon;
            set => SetProperty(ref _icon, value);
        }

        public override bool IsFullScreenSupported => true;

        public bool SupportDetails
        {
            get => _supportDetails;
            set => SetProperty(ref _supportDetails, value);
        }

        #endregion

        #region Constructors

        public DatumWidgetViewModel(
            IContainer container,
            IWorkspaceSecurityCenterClient scClient,
            IDatumFormattingService datumFormattingService,
            Core.Services.INavigationService navigationService,
            Core.Services.IToastMessageService toastService,
            Lantedor.Mobile.Core.Services.IPageDialogService pageDialogService,
            Lantedor.Mobile.Core.Services.IExternalModuleActionService externalModuleActionService)
                : base(scClient, pageDialogService, externalModuleActionService)
        {
            _container = container;
            _datumFormattingService = datumFormattingService;
            _navigationService = navigationService;
            _toastService = toastService;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns true as soon as navigation has been started, without waiting for it; an
        /// exception during navigation is only traced. With SupportDetails false nothing happens
        /// and false is returned.
        /// </summary>
        public override bool ExecuteAction()
        {
            var canRunAction = false;
            if (SupportDetails)
            {
                LaunchDatumDetailsAsync().OnException((e) =>
                {
                    Application.Current.Trace("An exception has occurred while launching datum details page", e);
                }).FireAndForget();
                canRunAction = true;
            }
            return canRunAction;
        }

        public override bool PreSlide(DrawerState neededState)
        {
            return true;
        }

        /// <summary>
        /// The cast throws for any non-null item that is not a DatumMapObject. A null item leaves
        /// Datum null and SupportDetails false.
        /// </summary>
        public override Task SetManagedItem(object managedItem, IEntitiesPrivileges entitiesPrivileges, bool isCompact = false)
        {
            _mapObject = (DatumMapObject)managedItem;
            Datum = _mapObject?.Datum;
            SupportDetails = _mapObject?.IsEventBased ?? false;
            return base.SetManagedItem(managedItem, entitiesPrivileges, false);
        }

        /// <summary>
        /// Navigates to the datum details page nested under the navigation page. It passes the
        /// current viewer model as the main model and the widget Header as the title.
        /// </summary>
        private async Task LaunchDatumDetailsAsync()
        {
            if (_datumViewModel != null)
            {
                var mainModel = DatumViewModel;
                if (mainModel != null)
                {
                    await _navigationService.NavigateAsync($"{Navigation.Id}/{DatumDetails.Id}", new DatumDetails.Parameters
                    {
                        MainModel = mainModel,
                        SubModels = null,
                        Title = Header
                    }, true);
                }
            }
        }

        private void OnDatumChanged()
        {
            Refresh();
        }

        private void OnDatumViewModelChanged()
        {
        }

        /// <summary>
        /// With a null datum nothing is updated, so header, description, icon and viewer keep their
        /// previous values.
        /// </summary>
        private void Refresh()
        {
            if (_datum != null)
            {
                var (header, description, caption) = _datumFormattingService.GetViewForDatum(_datum);
                var fields = new List<FieldValue>();

                // Caption fields are copied into a new list; a null caption yields an empty list
                // rather than null.
                if (caption != null)
                {
                    foreach (var field in caption)
                    {
                        fields.Add(field);
                    }
                }

                var datumIcon = _datumFormattingService.GetIcon(_datum);
                // The icon is set only when the formatting service's icon wraps a
                // DatumImageWrapper; any other or missing icon gives null.
                var icon = ((datumIcon?.Icon as DatumImageWrapper))?.ImageSource;

                // The header and description values are cast to string, so a non-string value
                // throws here.
                Header = (string)header?.Value;
                Description = (string)description?.Value;
                Icon = icon;

                var vm = new DatumViewerViewModel(_container, _toastService, _navigationService);
                vm.Initialize(_datum, (string)header?.Value, (string)description?.Value, icon, fields);
                // The viewer is told not to show its own title and description; those same values
                // are set on the widget's Header and Description above.
                vm.ShowTitle = false;
                vm.ShowDescription = false;
                DatumViewModel = vm;
            }
        }

        #endregion
    }
}
