/*
 * Drives an entity list page. Configure copies the page parameters, chooses between listing by
 * type and listing an area's members, and starts a load. LoadEntitiesAsync fills the full item
 * list, and ApplyFilters derives Entities from it each time the search text, the offline switch or
 * the loaded items change. Taps and commands keep each item's IsSelected and IsMultiSelected flags
 * in step with SelectedItems, and SelectionMode switches between a single selection and a multiple
 * one. A single selection is reported through SelectEntity or DrawerRequested. Configure must run
 * first, because the load reads the types, the area and the initial selection it sets.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Builders;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Enumerations;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Client.Queries;
using Lantedor.Sdk.Rest.Client.Queries;
using Xamarin.Forms;
using static Lantedor.Mobile.Interfaces.Pages.EntityBrowserFilter;
using static Lantedor.Mobile.Windows.Controls.Pages.Pages.EntityBrowser;

namespace Lantedor.Mobile.Windows.Controls.EntityBrowser.ViewModels
{
    /// <summary>
    /// The entity browser: lists the entities of the selected types from the client, or the members
    /// of the area it browses, narrowed by the search text and the offline filter, and keeps the
    /// single or multiple selection.
    /// </summary>
    public class EntityBrowserCtlViewModel : ViewModelBase
    {
        /// <summary>
        /// RowSize returns this constant as the row size.
        /// </summary>
        private const int DefaultRowSize = 56;

        private readonly IWorkspaceSecurityCenterClient _client;
        private readonly IEntityItemBuilder _entityItemBuilder;
        private readonly INavigationService _navigationService;

        private List<string> _defaultEntityTypes = new List<string>();
        private List<string> _selectedEntityTypes = new List<string>();
        private List<string> _multiSelectableEntityTypes = new List<string>();
        /// <summary>
        /// Holds every item of the last successful load, before any filter. ApplyFilters builds
        /// Entities from it, and SelectInitialItems and UpdateEntitiesState also work on it, so
        /// they reach items the filters hide.
        /// </summary>
        private IList<IEntityItem> _allItems = new List<IEntityItem>();
        private ObservableCollection<IEntityItem> _entities = new ObservableCollection<IEntityItem>();
        private SelectionModeEnum _selectionMode = SelectionModeEnum.Browse;
        private AllowedSelectionEnum _allowedSelection = AllowedSelectionEnum.Default;
        private ViewModeEnum _viewMode = ViewModeEnum.ListView;
        private string _searchText;
        private bool _showOfflineEntities = true;
        /// <summary>
        /// Starts true and can be lowered only by the client's settings; Configure then ANDs it
        /// with the page's request.
        /// </summary>
        private bool _canShowOfflineSetting = true;
        private bool _isFlat;
        private bool _canFilter = true;
        private bool _canPlaySelection;
        private bool _canFavorite;
        private int _entityCount;
        private bool _tooManyResults;
        private BreadcrumbEntityViewModel _breadcrumbEntity;

        /// <summary>
        /// The area whose members are listed; none lists the entities by type.
        /// </summary>
        private Guid _areaId;

        public EntityBrowserCtlViewModel(IWorkspaceSecurityCenterClient client, IEntityItemBuilder entityItemBuilder, INavigationService navigationService)
        {
            _client = client;
            _entityItemBuilder = entityItemBuilder;
            _navigationService = navigationService;

            // A CanShowOfflineEntities entry in the client's advanced settings replaces the
            // default of true; a null client or null settings keep the default.
            if (_client?.AdvancedSettings != null && _client.AdvancedSettings.TryGetValue("CanShowOfflineEntities", out bool canShowOfflineEntities))
            {
                _canShowOfflineSetting = canShowOfflineEntities;
            }

            // Refresh and filter run their async work without awaiting it, so Execute returns
            // before the work finishes.
            RefreshCommand = new ActionCommand(() => LoadEntitiesAsync().FireAndForget());
            SearchCommand = new ActionCommand(ApplyFilters);
            FilterCommand = new ActionCommand(() => OpenFiltersAsync().FireAndForget());
            SelectItemCommand = new ActionCommand<IEntityItem>(OnSelectItem);
            CheckBoxTappedCommand = new ActionCommand<IEntityItem>(ToggleMultiSelection);
            StartedMultiSelectionCommand = new ActionCommand<IEntityItem>(OnStartedMultiSelection);
            // Sends the entities of SelectedItems to the drawer, in the order they were selected.
            PlaySelectionCommand = new ActionCommand(() => DrawerRequested?.Invoke(this, SelectedItems.Select(x => x.Entity).ToList()));
            // Runs SelectAll, which multi-selects every listed item that can be selected.
            MoreActionsCommand = new ActionCommand(SelectAll);
            ClearSelectionCommand = new ActionCommand(UnselectAll);
            ResetSortingCommand = new ActionCommand(() => { foreach (var group in GroupItems) group.IsSelected = false; });
        }

        #region Events

        /// <summary>
        /// Asks the page to show these entities in its drawer; null clears the request.
        /// </summary>
        public event EventHandler<IList<Entity>> DrawerRequested;

        /// <summary>
        /// Raised from SelectedEntityTypes' setter callback, including the assignments made by
        /// Configure and OpenFiltersAsync.
        /// </summary>
        public event EventHandler SelectedEntityTypesChanged;

        #endregion

        #region Properties

        public ActionCommand RefreshCommand { get; }
        public ActionCommand SearchCommand { get; }
        public ActionCommand FilterCommand { get; }
        public ActionCommand<IEntityItem> SelectItemCommand { get; }
        public ActionCommand<IEntityItem> CheckBoxTappedCommand { get; }
        public ActionCommand<IEntityItem> StartedMultiSelectionCommand { get; }
        public ActionCommand PlaySelectionCommand { get; }
        public ActionCommand MoreActionsCommand { get; }
        public ActionCommand ClearSelectionCommand { get; }

        /// <summary>
        /// Unselects every group the list is sorted by.
        /// </summary>
        public ActionCommand ResetSortingCommand { get; }

        /// <summary>
        /// Shared by every browser; set by the view model that picks the date interval.
        /// </summary>
        public static ActionCommand SetDateIntervalStaticCommand { get; set; }

        /// <summary>
        /// The favourite entities, shared by every browser.
        /// </summary>
        public static EntityIconGroup FavoriteEntityGroup { get; } = new EntityIconGroup();

        public IList<EntityIconData> FavoriteItems { get; } = new List<EntityIconData>();

        /// <summary>
        /// The groups the list is sorted by; a selected group is in use.
        /// </summary>
        public IList<EntityItemGroup> GroupItems { get; } = new List<EntityItemGroup>();

        /// <summary>
        /// Computed from IsFlat; the IsFlat setter raises no notification for Mode.
        /// </summary>
        public EntityBrowserMode Mode => IsFlat ? EntityBrowserMode.Flat : EntityBrowserMode.Default;

        public EntityBrowserFiltering Filtering { get; set; }

        public Color HeaderColor { get; set; }
        public Color ItemNameColor { get; set; }
        public Color ItemTimestampColor { get; set; }
        public Color ItemDurationColor { get; set; }
        public bool ItemSubLayoutIsVisible { get; set; }

        /// <summary>
        /// Called with the tapped item instead of the drawer request, when set.
        /// </summary>
        public Action<IEntityItem> SelectEntity { get; set; }

        public ObservableCollection<IEntityItem> Entities
        {
            get => _entities;
            private set => SetProperty(ref _entities, value);
        }

        public ObservableCollection<IEntityItem> SelectedItems { get; } = new ObservableCollection<IEntityItem>();

        public List<string> DefaultEntityTypes
        {
            get => _defaultEntityTypes;
            // A null list is stored as an empty one, here and in the other two type lists, so
            // these getters never return null.
            set => SetProperty(ref _defaultEntityTypes, value ?? new List<string>());
        }

        /// <summary>
        /// The types listed; empty means every default type.
        /// </summary>
        public List<string> SelectedEntityTypes
        {
            get => _selectedEntityTypes;
            // The callback raises SelectedEntityTypesChanged. A null list becomes empty, which
            // LoadEntitiesAsync reads as every default type.
            set => SetProperty(ref _selectedEntityTypes, value ?? new List<string>(), () => SelectedEntityTypesChanged?.Invoke(this, EventArgs.Empty));
        }

        public List<string> MultiSelectableEntityTypes
        {
            get => _multiSelectableEntityTypes;
            set => SetProperty(ref _multiSelectableEntityTypes, value ?? new List<string>());
        }

        public string SearchText
        {
            get => _searchText;
            // Each new text refilters the loaded items straight away, without a new request to the
            // client.
            set => SetProperty(ref _searchText, value, ApplyFilters);
        }

        public bool ShowOfflineEntities
        {
            get => _showOfflineEntities;
            // Refilters the loaded items at once; Configure and OpenFiltersAsync also set it
            // before a reload.
            set => SetProperty(ref _showOfflineEntities, value, ApplyFilters);
        }

        public bool CanShowOfflineSetting => _canShowOfflineSetting;

        public SelectionModeEnum SelectionMode
        {
            get => _selectionMode;
            // The callback runs OnSelectionModeChanged, which clears the selection whenever the
            // new mode is not multi-selection.
            set => SetProperty(ref _selectionMode, value, OnSelectionModeChanged);
        }

        public AllowedSelectionEnum AllowedSelection
        {
            get => _allowedSelection;
            set => SetProperty(ref _allowedSelection, value);
        }

        public ViewModeEnum ViewMode
        {
            get => _viewMode;
            set => SetProperty(ref _viewMode, value);
        }

        public bool IsFlat
        {
            get => _isFlat;
            set => SetProperty(ref _isFlat, value);
        }

        public bool CanFilter
        {
            get => _canFilter;
            set => SetProperty(ref _canFilter, value);
        }

        public bool CanPlaySelection
        {
            get => _canPlaySelection;
            set => SetProperty(ref _canPlaySelection, value);
        }

        public bool CanFavorite
        {
            get => _canFavorite;
            set => SetProperty(ref _canFavorite, value);
        }

        /// <summary>
        /// When true, the back button does nothing here and CancelSelectAllCommand only clears the
        /// items, keeping the multi-selection mode.
        /// </summary>
        public bool ShouldStayMultiselect { get; set; }

        /// <summary>
        /// The entities picked when the list first loads.
        /// </summary>
        public IList<Guid> InitialSelection { get; set; }

        public string StartFromRootAreaEntityKey { get; set; }

        public string SaveToRootAreaEntityKey { get; set; }

        public bool IsGroupingEnabled => false;

        public int RowSize => DefaultRowSize;

        public int EntityCount
        {
            get => _entityCount;
            private set => SetProperty(ref _entityCount, value);
        }

        public bool TooManyResults
        {
            get => _tooManyResults;
            private set => SetProperty(ref _tooManyResults, value);
        }

        /// <summary>
        /// Read from the string resources on every get.
        /// </summary>
        public string SelectAllText => ResourcesProvider.GetString("STR_SELECT_ALL");

        /// <summary>
        /// The trail of the areas browsed; choosing one of them, or the root, lists its members.
        /// </summary>
        public BreadcrumbEntityViewModel BreadcrumbEntity
        {
            get => _breadcrumbEntity;
            // Only a non-null trail gets its callbacks; for a replaced trail this setter leaves
            // its callbacks unchanged.
            set => SetProperty(ref _breadcrumbEntity, value, () =>
            {
                if (value == null)
                    return;
                // A breadcrumb lists that area's members, and the root lists those of
                // Guids.SystemConfiguration, both through BrowseArea.
                value.OnSelectBreadcrumbItem = item => BrowseArea(item.Id);
                value.OnGoToRootCommand = () => BrowseArea(Guids.SystemConfiguration);
            });
        }

        #endregion

        #region Methods

        /// <summary>
        /// Asks the client for the entities of the selected types (the default types when none is
        /// selected) and lists them through the filters.
        /// </summary>
        public async Task LoadEntitiesAsync()
        {
            // IsBusy stays true for the whole load and is reset in finally, even when a call
            // throws.
            IsBusy = true;
            try
            {
                // With SelectedEntityTypes empty and DefaultEntityTypes holding ["A","B"], both
                // types are requested.
                var entityTypes = SelectedEntityTypes.Any() ? SelectedEntityTypes : DefaultEntityTypes;
                // Only the fields that ApplyFilters and the sort read are requested.
                var query = new EntityQuery { EntityTypes = entityTypes.ToList(), Fields = { "Name", "EntityType", "RunningState" } };
                // With no area the client is queried by type; with an area, its members are read
                // and kept only when their type matches.
                var entities = _areaId == Guid.Empty ? await _client.GetEntitiesAsync<Entity>(query) : await GetAreaMembersAsync(entityTypes);
                // GetAreaMembersAsync returns null when the area or its members cannot be read, so
                // the builder gets an empty list in that case.
                entities ??= new List<Entity>();
                _allItems = await _entityItemBuilder.CreateEntityItems(entities);
                // Filters run first so that Entities is rebuilt; SelectInitialItems then picks
                // from all loaded items, hidden ones included.
                ApplyFilters();
                SelectInitialItems();
            }
            catch (Exception e)
            {
                // Errors are traced and swallowed, and _allItems and Entities keep what the last
                // successful load gave.
                Application.Current.Trace("An error occurred while loading the entities", e, this, nameof(LoadEntitiesAsync));
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Takes the browser's settings from the parameters of the page that holds it and lists
        /// its entities. A browser that only browses, unless flat, lists the members of the area
        /// it starts from, the system when none is named.
        /// </summary>
        public void Configure(IEntityBrowserPageParameters parameters)
        {
            // A null list in the parameters reaches the setters as null, and they store it as an
            // empty list.
            DefaultEntityTypes = parameters.DefaultEntityTypes?.ToList();
            SelectedEntityTypes = parameters.SelectedEntityTypes?.ToList();
            MultiSelectableEntityTypes = parameters.MultiSelectableEntityTypes?.ToList();
            // Offline entities show only when both the page asks for them and the client setting
            // allows it. This setter also refilters the items loaded before.
            ShowOfflineEntities = parameters.ShowOfflineEntities && CanShowOfflineSetting;
            InitialSelection = parameters.InitialSelection;
            StartFromRootAreaEntityKey = parameters.StartFromRootAreaEntityKey;
            SaveToRootAreaEntityKey = parameters.SaveToRootAreaEntityKey;
            IsFlat = parameters.IsFlat;
            CanFilter = parameters.CanFilter;
            CanPlaySelection = parameters.CanPlaySelection;
            CanFavorite = parameters.CanFavorite;
            AllowedSelection = parameters.AllowedSelection;
            ShouldStayMultiselect = parameters.ShouldStayMultiselect;
            // This setter must run before _areaId below, which reads it. Any mode but
            // multi-selection also clears the selection here.
            SelectionMode = parameters.SelectionMode;
            // Browse mode, not flat, with an empty InitialRootEntityId gives
            // Guids.SystemConfiguration. Any other mode, or a flat browser, gives Guid.Empty,
            // which lists by type.
            _areaId = SelectionMode != SelectionModeEnum.Browse || IsFlat ? Guid.Empty
                : parameters.InitialRootEntityId != Guid.Empty ? parameters.InitialRootEntityId : Guids.SystemConfiguration;

            // The load starts without being awaited, so Configure returns before the entities
            // arrive.
            RefreshCommand.Execute();
        }

        /// <summary>
        /// Copies the entities shown in the drawer back into the listed items.
        /// </summary>
        public Task UpdateEntitiesState(IList<object> items)
        {
            if (items == null)
                return Task.CompletedTask;

            foreach (var entity in items.OfType<Entity>())
            {
                // Every loaded item with a matching id gets the new Entity, hidden or not. Items
                // that are not an Entity are skipped, and Entities is not refiltered or resorted
                // here.
                foreach (var item in _allItems.Where(x => x.Entity?.Id == entity.Id))
                    item.Entity = entity;
            }
            return Task.CompletedTask;
        }

        public void UnselectAll()
        {
            // Loops over a copy of SelectedItems, clears both flags on each item, then empties the
            // collection.
            foreach (var item in SelectedItems.ToList())
            {
                item.IsMultiSelected = false;
                item.IsSelected = false;
            }
            SelectedItems.Clear();
        }

        /// <summary>
        /// Leaves the multi-selection, unless the browser must stay in it.
        /// </summary>
        public void CancelSelectAllCommand()
        {
            UnselectAll();
            // Setting Browse runs OnSelectionModeChanged, which unselects again and finds nothing
            // left.
            if (!ShouldStayMultiselect)
                SelectionMode = SelectionModeEnum.Browse;
        }

        public override bool OnAndroidBackButtonPressed()
        {
            // Returns true only when it has just left multi-selection; any other back press
            // returns false.
            if (SelectionMode == SelectionModeEnum.MultiSelection && !ShouldStayMultiselect)
            {
                CancelSelectAllCommand();
                return true;
            }
            return false;
        }

        private void SelectInitialItems()
        {
            if (InitialSelection == null)
                return;

            // Items already multi-selected are skipped so the toggle cannot unselect them.
            // ToggleMultiSelection refuses types outside MultiSelectableEntityTypes, so those stay
            // unselected.
            foreach (var item in _allItems.Where(x => x.Entity != null && InitialSelection.Contains(x.Entity.Id) && !x.IsMultiSelected))
                ToggleMultiSelection(item);
            // Cleared so that later refreshes do not select the same entities again.
            InitialSelection = null;
        }

        private void ApplyFilters()
        {
            IEnumerable<IEntityItem> items = _allItems;
            // Only the exact NotRunning state is hidden; items with no entity or no running state
            // stay.
            if (!ShowOfflineEntities)
                items = items.Where(x => x.Entity?.RunningState != "NotRunning");
            if (!string.IsNullOrWhiteSpace(SearchText))
                items = items.Where(x => x.Entity?.Name != null && x.Entity.Name.IndexOf(SearchText.Trim(), StringComparison.CurrentCultureIgnoreCase) >= 0);

            // Each call replaces Entities with a new collection sorted by name, null names first.
            // EntityCount counts what is shown, not what was loaded.
            Entities = new ObservableCollection<IEntityItem>(items.OrderBy(x => x.Entity?.Name));
            EntityCount = Entities.Count;
        }

        private async Task OpenFiltersAsync()
        {
            // The filter page starts from the current types and offline switch.
            var parameters = new Parameters
            {
                DefaultEntityTypes = DefaultEntityTypes,
                SelectedEntityTypes = SelectedEntityTypes,
                ShowOfflineEntities = ShowOfflineEntities
            };
            var result = (await _navigationService.NavigateAsyncWithResult(Lantedor.Mobile.Interfaces.Pages.EntityBrowserFilter.Id, parameters))?.Result;
            // A null result leaves every setting as it was and loads nothing.
            if (result == null)
                return;

            // This setter refilters the old items before the reload below; setting
            // SelectedEntityTypes raises SelectedEntityTypesChanged.
            ShowOfflineEntities = result.ShowOfflineEntities;
            SelectedEntityTypes = result.SelectedEntityTypes;
            await LoadEntitiesAsync();
        }

        private void OnSelectItem(IEntityItem item)
        {
            if (item == null)
                return;

            // In multi-selection a tap only toggles the item; nothing is reported.
            if (SelectionMode == SelectionModeEnum.MultiSelection)
            {
                ToggleMultiSelection(item);
                return;
            }

            // Browsing areas, a tapped area is entered: its members are listed.
            if (_areaId != Guid.Empty && item.Entity is AreaEntity)
                BreadcrumbEntity?.NavigateTo(item.Entity, false).FireAndForget();

            // Every other listed item is unselected and SelectedItems ends up holding just this
            // item. Items hidden by the filters keep their flag.
            foreach (var other in Entities.Where(x => x != item))
                other.IsSelected = false;
            item.IsSelected = true;
            SelectedItems.Clear();
            SelectedItems.Add(item);

            if (SelectEntity != null)
                SelectEntity(item);
            else
                DrawerRequested?.Invoke(this, new List<Entity> { item.Entity });
        }

        /// <summary>
        /// The members of the area browsed that are of the given types, an area with its map.
        /// </summary>
        private async Task<List<Entity>> GetAreaMembersAsync(List<string> entityTypes)
        {
            // Fetches the area by _areaId; a missing area gives null, and so does the method.
            var area = await _client.GetEntityAsync<Entity>(_areaId);
            // The member query adds Link to the fields the type query asks for.
            var members = area == null ? null : await area.GetSafeMembersAsync(new QueryFilter("Name", "EntityType", "RunningState", "Link"));
            // With entityTypes ["A"], only members of type A are kept; members that are not an
            // Entity are dropped.
            return members?.OfType<Entity>().Where(x => entityTypes.Contains(x.EntityType)).ToList();
        }

        private void BrowseArea(Guid areaId)
        {
            // A browser listing by type ignores breadcrumb calls, so nothing here switches it into
            // area browsing.
            if (_areaId == Guid.Empty)
                return;
            _areaId = areaId;
            RefreshCommand.Execute();
        }

        private void OnStartedMultiSelection(IEntityItem item)
        {
            // The mode changes first, and entering multi-selection clears nothing. An item already
            // multi-selected is not toggled, so it stays selected.
            SelectionMode = SelectionModeEnum.MultiSelection;
            if (item != null && !item.IsMultiSelected)
                ToggleMultiSelection(item);
        }

        /// <summary>
        /// Only the multi-selectable types join the selection; no list means every type does.
        /// </summary>
        private void ToggleMultiSelection(IEntityItem item)
        {
            if (item?.Entity == null)
                return;
            // With ["A"], an item of type B is refused; with an empty list every type is accepted.
            if (MultiSelectableEntityTypes.Any() && !MultiSelectableEntityTypes.Contains(item.Entity.EntityType))
                return;

            // The flag flips on each call, so a second call removes what the first added;
            // IsSelected and SelectedItems follow the flag.
            item.IsMultiSelected = !item.IsMultiSelected;
            item.IsSelected = item.IsMultiSelected;
            if (item.IsMultiSelected)
                SelectedItems.Add(item);
            else
                SelectedItems.Remove(item);
        }

        private void SelectAll()
        {
            // Only listed items not yet multi-selected are toggled, so the current selection stays
            // and items hidden by the filters are left out.
            foreach (var item in Entities.Where(x => !x.IsMultiSelected))
                ToggleMultiSelection(item);
        }

        private void OnSelectionModeChanged()
        {
            // Any mode other than multi-selection drops the whole selection, a single selection
            // included.
            if (SelectionMode != SelectionModeEnum.MultiSelection)
                UnselectAll();
        }

        #endregion
    }
}
