/*
 * Loads incident types and categories from API services, fetches an icon for each, and builds them
 * into one tree under a synthetic root whose top level holds the items without a parent. The page
 * shows one level of that tree at a time through VisibileItems. Choosing a category moves down a
 * level and adds a breadcrumb, while the breadcrumb and the Android back button move back up. A
 * search flattens the tree to matching non-category items, and choosing a type completes the
 * TaskCompletionSource passed in through navigation parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Enums;
using Lantedor.Extensions;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.MissionControl.Data;
using static Lantedor.Mobile.MissionControl.Pages.Pages.IncidentTypeList;
using Lantedor.Mobile.MissionControl.Services.Api;
using Lantedor.Mobile.Windows.Controls;
using Lantedor.Mobile.Windows.Controls.Controls.ViewModels;
using Lantedor.Mobile.Windows.Controls.Data;
using Lantedor.Resources;
using Xamarin.Forms;

namespace Lantedor.Mobile.MissionControl.Pages.ViewModels;

public class IncidentTypeListPageViewModel : PageViewModelBase
{
    private readonly IIncidentCategoryApiService _categoryService;
    private readonly IIncidentTypeApiService _typeService;
    private readonly IIncidentIconApiService _iconService;
    /// <summary>
    /// Set by OnNavigatedTo only when the navigation parameters are of the page's Parameters type;
    /// otherwise it stays null.
    /// </summary>
    private TaskCompletionSource<IncidentTypeItem> _taskCompletion;
    private IList<IncidentTypeItem> _visibleItems = Array.Empty<IncidentTypeItem>();
    /// <summary>
    /// Synthetic root rebuilt by each successful FetchItems; the navigation and search methods read
    /// its Children.
    /// </summary>
    private IncidentTypeItem _rootItem;
    private string _searchText;
    private BreadcrumbViewModel _breadcrumb;

    public IList<IncidentTypeItem> VisibileItems
    {
        get => _visibleItems;
        set => SetProperty(ref _visibleItems, value);
    }

    public string SearchText
    {
        get => _searchText;
        set => SetProperty(ref _searchText, value, OnSearchChanged);
    }

    public BreadcrumbViewModel Breadcrumb
    {
        get => _breadcrumb;
        // Each newly assigned breadcrumb gets the root label and icon and is wired to
        // ChangeItemsToRoot and ExecuteGoToItem, so the breadcrumb drives which level is shown.
        set => SetProperty(ref _breadcrumb, value, () =>
        {
            _breadcrumb.RootName = ResourcesProvider.GetString("STE_LABEL_TYPES");
            _breadcrumb.RootImage = Lantedor.Enums.Icons.Types.GetIcon(true);
            _breadcrumb.OnGoToRootCommand = ChangeItemsToRoot;
            _breadcrumb.OnSelectBreadcrumbItem = ExecuteGoToItem;
        });
    }

    public bool IsSearching => !string.IsNullOrEmpty(SearchText);
    public ActionCommand<IncidentTypeItem> ChooseCategoryCommand { get; }
    public ActionCommand<IncidentTypeItem> ChooseIncidentTypeCommand { get; }
    public ActionCommand CancelCommand { get; }
    public ActionCommand SearchCommand { get; }
    public ActionCommand RefreshCommand { get; }

    public IncidentTypeListPageViewModel(INavigationService navigationService,
        IIncidentCategoryApiService categoryService,
        IIncidentTypeApiService typeService,
        IIncidentIconApiService iconService)
        : base(navigationService)
    {
        _categoryService = categoryService;
        _typeService = typeService;
        _iconService = iconService;

        ChooseCategoryCommand =
            new ActionCommand<IncidentTypeItem>(ExecuteChooseCategoryCommand);
        ChooseIncidentTypeCommand =
            new ActionCommand<IncidentTypeItem>(ExecuteChooseIncidentTypeCommand);
        CancelCommand = new ActionCommand(async () => await NavigationService.GoBackAsync());
        SearchCommand = new ActionCommand(ExecuteSearchCommand);
        RefreshCommand = new ActionCommand(async () => await FetchItems(), () => !IsBusy)
            .ObservesProperty(() => IsBusy);
    }

    private async Task FetchItems()
    {
        // IsBusy disables RefreshCommand through ObservesProperty; it is reset even if a service
        // call throws.
        IsBusy = true;
        try
        {
            // Types and categories are fetched one after the other, then joined into one flat
            // list, so the tree builder can nest types under categories.
            var types = await _typeService.GetIncidentTypes();
            var categories = await _categoryService.GetCategories();
            var typeItems = await CreateItemForType(types);
            var categoryItems = await CreateItemForCategory(categories);
            typeItems.AddRange(categoryItems);
            _rootItem = CreateHierarchicalTypeItemTree(typeItems);
            VisibileItems = _rootItem.Children;
            // After a reload, this clears any search text, which also resets the breadcrumb
            // through OnSearchChanged, or resets the breadcrumb directly when there is no search.
            ResetOrClearSearch();
        }
        catch (Exception e)
        {
            Application.Current.Trace("Unable to fetch incident type items", e);
        }
        finally
        {
            IsBusy = false;
        }
    }

    private void ExecuteGoToItem(BreadcrumbItem item)
    {
        try
        {
            // Flattens the whole tree, takes the first item whose Id matches the breadcrumb item,
            // and shows a copy of its children.
            VisibileItems = _rootItem.Children.SelectRecursive(x => x.Children)
                .First(x => x.Id == item.Id)
                .Children.ToList();
        }
        catch (NullReferenceException e)
        {
            Application.Current.Trace($"Unable to find incident type item with id {item.Id}", e);
        }
    }

    private async Task<List<IncidentTypeItem>> CreateItemForType(IEnumerable<Models.IncidentType> types)
    {
        var typeList = new List<IncidentTypeItem>();
        foreach (var type in types)
        {
            // One icon request per item, awaited in sequence, so the load time grows with the item
            // count.
            var icon = await _iconService.GetIconImage(type.IconId);
            typeList.Add(new IncidentTypeItem(type.Id, type.Name, icon, type.CategoryId, false));
        }

        return typeList;
    }

    private async Task<List<IncidentTypeItem>> CreateItemForCategory(IEnumerable<Models.Category> categories)
    {
        var typeList = new List<IncidentTypeItem>();
        foreach (var type in categories)
        {
            var icon = await _iconService.GetIconImage(type.IconId);
            // Categories are marked as categories and hang under ParentId, while types hang under
            // CategoryId, so each type lands beneath its category.
            typeList.Add(new IncidentTypeItem(type.Id, type.Name, icon, type.ParentId, true));
        }

        return typeList;
    }

    public override async Task InitializeAsync(NavigationParameters parameters)
    {
        await base.InitializeAsync(parameters);
        await FetchItems();
    }

    private void ExecuteSearchCommand()
    {
        // Search always returns the breadcrumb to the root, because its results come from every
        // level of the tree.
        ResetBreadcrumb();
        if (string.IsNullOrEmpty(SearchText))
            VisibileItems = _rootItem.Children;
        else
            VisibileItems = _rootItem.Children.SelectRecursive(x => x.Children).Where(x =>
            {
                var itemName = x.Name.ToLowerInvariant();
                var searchItemName = SearchText.ToLowerInvariant();
                return !x.IsCategory && itemName.Contains(searchItemName);
            }).ToList();
    }

    private void ChangeItemsToRoot()
    {
        VisibileItems = _rootItem.Children;
    }

    private void OnSearchChanged()
    {
        // Emptying the search returns the breadcrumb to the root. IsSearching is computed, so its
        // change must be raised here by hand.
        if (string.IsNullOrEmpty(SearchText))
            ResetBreadcrumb();

        RaisePropertyChanged(nameof(IsSearching));
    }

    private void ExecuteChooseCategoryCommand(IncidentTypeItem category)
    {
        VisibileItems = category.Children;
        // The breadcrumb stores the category Id, which ExecuteGoToItem later uses to find this
        // level again.
        Breadcrumb.AddBreadcrumbItem(new BreadcrumbItem(category.Id, category.Name, true));
    }

    private void ExecuteChooseIncidentTypeCommand(IncidentTypeItem incidentType)
    {
        // Completes the caller's pending task with the chosen type; without Parameters from
        // OnNavigatedTo, or after a first choice, nothing further happens.
        _taskCompletion?.TrySetResult(incidentType);
    }

    public override bool OnAndroidBackButtonPressed()
    {
        // A press while searching only clears the search and is consumed.
        if (!string.IsNullOrEmpty(SearchText))
        {
            SearchText = string.Empty;
            return true;
        }

        // The parent of the first visible item owns the current level. If the list is empty or
        // that parent is the root, the method returns false and normal back handling runs. For
        // example, while viewing B's children under A, the owner is B, so the page shows A's
        // children.
        var item = VisibileItems.FirstOrDefault()?.Parent;
        if (item is not {IsRoot: false})
            return false;

        Breadcrumb.NavigateBack();
        VisibileItems = item.Parent?.Children ?? _rootItem.Children;
        return true;
    }

    public override async Task OnNavigatedTo(NavigationParameters parameters)
    {
        await base.OnNavigatedTo(parameters);
        // Parameters is the nested type reached through the static using of IncidentTypeList.
        if (parameters is not Parameters param)
            return;

        _taskCompletion = param.TaskCompletion;
    }

    private IncidentTypeItem CreateHierarchicalTypeItemTree(IList<IncidentTypeItem> allItems)
    {
        // The root has Guid.Empty and is a category. Top-level items are those whose ParentId
        // equals its type's default.
        var root = new IncidentTypeItem(Guid.Empty, string.Empty, null, null, isCategory: true);
        root.Children = CreateChildren(allItems.Where(x => x.ParentId == default).ToList(), root);

        return root;

        IList<IncidentTypeItem> CreateChildren(IEnumerable<IncidentTypeItem> items, IncidentTypeItem parent)
        {
            var result = new List<IncidentTypeItem>();
            foreach (var item in items)
            {
                item.Parent = parent;
                // Each item rescans the full list for its children. An item whose ParentId matches
                // no item and isn't the default is never reached, so it stays out of the tree.
                var subItems = allItems.Where(x => x.ParentId == item.Id).ToList();
                if (subItems.Any())
                {
                    var children = CreateChildren(subItems, item);
                    item.Children = children;
                }

                result.Add(item);
                // Sorting uses IncidentTypeItem's own comparison. Because it runs after every add,
                // each level is returned sorted.
                result.Sort();
            }

            return result;
        }
    }

    private void ResetOrClearSearch()
    {
        // With no search text, only the breadcrumb needs resetting. Otherwise, clearing the text
        // resets it through OnSearchChanged.
        if (string.IsNullOrEmpty(SearchText))
            ResetBreadcrumb();
        else
            SearchText = string.Empty;
    }

    private void ResetBreadcrumb()
    {
        // GoToRootCommand runs only when it can execute, which triggers ChangeItemsToRoot through
        // the wiring done in the Breadcrumb setter.
        if (Breadcrumb.GoToRootCommand.CanExecute())
            Breadcrumb.GoToRootCommand.Execute();
    }

    protected override void Destroy(bool destroying)
    {
        if (destroying)
        {
            // The icon service is disposed only on a real destroy, before the base cleanup runs.
            _iconService.Dispose();
        }

        base.Destroy(destroying);
    }
}
