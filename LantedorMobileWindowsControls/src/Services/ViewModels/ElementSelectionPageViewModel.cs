/*
 * Shows the rows that the handler from the page parameters returns, and puts the user's choice
 * into the task completion that the caller awaits. LoadAsync fetches page 1 on start and on every
 * search change, and fetches the next page when the last row appears. It adds each new row both to
 * Elements and to a group in GroupedElements and subscribes to the row's PropertyChanged. The
 * selection of multi-selectable rows is kept in _selected, which survives new searches, while any
 * IsSelected change of another row completes at once. Apply, Cancel and the back button end the
 * page through the same completion.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Sdk.Rest.Client.Helpers;
using Xamarin.Forms;
using static Lantedor.Mobile.Interfaces.Pages.EntitySelection;

namespace Lantedor.Mobile.Windows.Controls.Services.ViewModels
{
    /// <summary>
    /// The page that lists the elements the caller's handler queries (a page at a time when it
    /// pages, again when the search text changes) and answers the chosen elements, or null when
    /// cancelled. A row that cannot be multi-selected answers at once when tapped.
    /// </summary>
    public class ElementSelectionPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Number of rows asked for per query. A query that adds fewer new rows than this ends
        /// paging.
        /// </summary>
        private const int PageSize = 25;

        private readonly List<IElementView> _selected = new List<IElementView>();
        private Parameters _parameters;
        private ElementSelectionPageDelegateBase _handler;
        private int _page;
        /// <summary>
        /// Generation of the current search. Each reset raises it, and the answer of a query whose
        /// generation no longer matches is dropped.
        /// </summary>
        private int _queryCount;
        private bool _allLoaded;
        /// <summary>
        /// Set once a multi-selectable row's selection changes, so CanApply stays true after the
        /// user clears everything.
        /// </summary>
        private bool _selectionChanged;
        private string _navigationBarName;
        private string _searchString = string.Empty;
        private bool _loadingElements;
        private bool _isProcessingMultiselection;
        private DataTemplateSelector _elementSelectionViewTemplateSelector;

        public ElementSelectionPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            ElementsListItemAppearingCommand = new ActionCommand<ItemVisibilityEventArgs>(OnElementAppearing);
            ApplyCommand = new ActionCommand(Apply);
            CancelCommand = new ActionCommand(Cancel);
        }

        public ObservableCollection<IElementView> Elements { get; } = new ObservableCollection<IElementView>();

        public ObservableCollection<ElementList> GroupedElements { get; } = new ObservableCollection<ElementList>();

        public ActionCommand<ItemVisibilityEventArgs> ElementsListItemAppearingCommand { get; }

        public ActionCommand ApplyCommand { get; }

        public ActionCommand CancelCommand { get; }

        public int RowSize => 50;

        public string NavigationBarName
        {
            get => _navigationBarName;
            set => SetProperty(ref _navigationBarName, value);
        }

        public string SearchString
        {
            get => _searchString;
            set
            {
                // A null search becomes empty, and only a real change reloads from page 1. The
                // reload is not awaited, so LoadAsync relies on _queryCount to drop outdated
                // answers.
                if (SetProperty(ref _searchString, value ?? string.Empty))
                    LoadAsync(true).FireAndForget();
            }
        }

        public bool LoadingElements
        {
            get => _loadingElements;
            set => SetProperty(ref _loadingElements, value);
        }

        public bool IsProcessingMultiselection
        {
            get => _isProcessingMultiselection;
            set => SetProperty(ref _isProcessingMultiselection, value);
        }

        public DataTemplateSelector ElementSelectionViewTemplateSelector
        {
            get => _elementSelectionViewTemplateSelector;
            set => SetProperty(ref _elementSelectionViewTemplateSelector, value);
        }

        /// <summary>
        /// A selection the user changed can be applied, even when it is now empty.
        /// </summary>
        public bool CanApply => _selectionChanged || _selected.Any(x => x.IsMultiSelectable);

        public string SelectedCountText => $"{_parameters?.MultiselectCommandName} ({_selected.Count})";

        public override async Task InitializeAsync(NavigationParameters parameters)
        {
            await base.InitializeAsync(parameters);
            // Parameters of another type leave the handler null, so nothing loads.
            if (parameters is Parameters pageParameters)
            {
                _parameters = pageParameters;
                _handler = pageParameters.ElementSelectionHandler;
                NavigationBarName = pageParameters.NavigationBarName;
                ElementSelectionViewTemplateSelector = _handler?.ItemTemplateSelector;
                await LoadAsync(true);
            }
        }

        /// <summary>
        /// The back button cancels, so the caller gets its answer.
        /// </summary>
        public override bool OnAndroidBackButtonPressed()
        {
            Cancel();
            return true;
        }

        protected override void Destroy(bool destroying)
        {
            // Unhooking the rows keeps them from calling back into this view model after the page
            // goes.
            if (destroying)
            {
                foreach (var element in Elements)
                    element.PropertyChanged -= OnElementPropertyChanged;
            }

            base.Destroy(destroying);
        }

        /// <summary>
        /// Queries the first page again, or the next one. The answer of a query that a newer
        /// search has replaced is dropped.
        /// </summary>
        private async Task LoadAsync(bool reset)
        {
            if (_handler == null)
                return;

            if (reset)
            {
                // Raising the counter before clearing makes any query still in flight stale.
                // _selected is not cleared, so choices carry over into the new search.
                _queryCount++;
                Clear();
            }

            var query = _queryCount;
            // Example: a reset asks for page 1. After page 2 has loaded, the next call asks for
            // page 3.
            var page = reset ? 1 : _page + 1;
            LoadingElements = true;
            try
            {
                var result = await _handler.Query(page, SearchString, PageSize);
                if (query != _queryCount)
                    return;

                // Nulls and rows equal to one already listed are dropped, so overlapping pages do
                // not repeat rows.
                var added = (result ?? new List<IElementView>()).Where(x => x != null && !Elements.Any(x.Equals)).ToList();
                foreach (var element in added)
                {
                    // A row chosen before the search changed stays chosen.
                    if (element.IsSelected && !IsChosen(element))
                        _selected.Add(element);
                    else if (!element.IsSelected && IsChosen(element))
                        element.IsSelected = true;

                    // Subscribing only after the selection is restored keeps that restore out of
                    // OnElementPropertyChanged, where a row that is not multi-selectable would end
                    // the page.
                    element.PropertyChanged += OnElementPropertyChanged;
                    Elements.Add(element);
                    AddToGroup(element);
                }

                _page = page;
                // Without paging, one query is all there is. With paging, fewer than 25 new rows,
                // duplicates excluded, mean the end.
                _allLoaded = !_handler.PagingEnabled || added.Count < PageSize;
                RaiseSelectionChanged();
            }
            catch (Exception e)
            {
                // On failure _page stays as it was, so the next appearing of the last row asks for
                // the same page again.
                Application.Current.Trace("An error has occurred while querying the elements", e, this);
            }
            finally
            {
                // Only the newest query clears the loading flag, so a stale query that finishes
                // does not hide the current one's progress.
                if (query == _queryCount)
                    LoadingElements = false;
            }
        }

        private void OnElementAppearing(ItemVisibilityEventArgs e)
        {
            // Loads the next page only when the appearing item is the last row, no query is
            // running and more rows can come.
            if (_allLoaded || LoadingElements || e?.Item == null || e.Item != Elements.LastOrDefault())
                return;

            LoadAsync(false).FireAndForget();
        }

        private void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var element = (IElementView)sender;
            // A renamed group moves the row to the group of its new name, creating that group when
            // needed.
            if (e.PropertyName == nameof(IElementView.GroupName))
            {
                RemoveFromGroup(element);
                AddToGroup(element);
                return;
            }

            if (e.PropertyName != nameof(IElementView.IsSelected))
                return;

            // Any IsSelected change on a row that cannot be multi-selected, on or off, answers
            // with that row's element at once.
            if (!element.IsMultiSelectable)
            {
                Complete(new List<object> { element.Element });
                return;
            }

            // Removing by Equals before adding keeps one entry per row, even for an equal row from
            // another query.
            _selected.RemoveAll(x => x.Equals(element));
            if (element.IsSelected)
                _selected.Add(element);
            _selectionChanged = true;
            RaiseSelectionChanged();
        }

        private bool IsChosen(IElementView element) => _selected.Any(x => x.Equals(element));

        private void AddToGroup(IElementView element)
        {
            // Groups are matched by name and appear in the order their first row arrived.
            var group = GroupedElements.FirstOrDefault(x => x.GroupName == element.GroupName);
            if (group == null)
                GroupedElements.Add(new ElementList(element.GroupName, new[] { element }));
            else
                group.Add(element);
        }

        private void RemoveFromGroup(IElementView element)
        {
            var group = GroupedElements.FirstOrDefault(x => x.Contains(element));
            group?.Remove(element);
            // A group left empty is dropped, so no bare header stays.
            if (group?.Count == 0)
                GroupedElements.Remove(group);
        }

        private void RaiseSelectionChanged()
        {
            foreach (var group in GroupedElements)
                group.RefreshSelection();

            RaisePropertyChanged(nameof(CanApply));
            RaisePropertyChanged(nameof(SelectedCountText));
        }

        private void Clear()
        {
            foreach (var element in Elements)
                element.PropertyChanged -= OnElementPropertyChanged;

            Elements.Clear();
            GroupedElements.Clear();
        }

        /// <summary>
        /// The caller's multi-selection handler, where there is one, works on the chosen rows
        /// first; the page answers them once it reports them handled, and stays open otherwise.
        /// </summary>
        private async void Apply()
        {
            // The page answers with this snapshot, taken before the await, whatever changes while
            // the handler runs.
            var chosen = _selected.ToList();
            var multiSelectionHandler = _handler?.MultiSelectionHandler;
            var handled = multiSelectionHandler == null;
            if (!handled)
            {
                IsProcessingMultiselection = true;
                try
                {
                    // A thrown error leaves handled false, so the page stays open with its
                    // selection.
                    handled = await multiSelectionHandler(chosen, _handler.AvailableSelection?.ToList());
                }
                catch (Exception e)
                {
                    Application.Current.Trace("An error has occurred while handling the selection", e, this);
                }
                finally
                {
                    IsProcessingMultiselection = false;
                }
            }

            if (handled)
                Complete(chosen.Select(x => x.Element).ToList());
        }

        private void Cancel() => Complete(null);

        /// <summary>
        /// With TrySetResult only the first completion counts, so a later Apply or Cancel changes
        /// nothing.
        /// </summary>
        private void Complete(List<object> result) => _parameters?.TaskCompletion.TrySetResult(result);
    }
}
