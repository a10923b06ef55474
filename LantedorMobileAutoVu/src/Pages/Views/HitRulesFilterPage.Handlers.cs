namespace Lantedor.Mobile.AutoVu.Pages.Views
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Lantedor.Mobile.UI.Core.Components;
    using UI.Core.Helpers;
    using Lantedor.Mobile.Windows.Controls.Controls;
    using Lantedor.Mobile.Windows.Controls.EntityBrowser.Domain;
    using Lantedor.Sdk.Entities.FluentSearch;
    using ViewModels;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using SearchView = Windows.Controls.Controls.SearchView;

    /// <summary>
    /// Page for filtering hit rules.
    /// </summary>
    [XamlFilePath("Pages/HitRulesFilterPage.xaml")]
    public partial class HitRulesFilterPage : ExtendedContentPage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HitRulesFilterPage"/> class.
        /// </summary>
        public HitRulesFilterPage()
        {
            this.InitializeComponent();
            this.SizeChanged += this.OnSizeChanged;
            // Searchable properties follow the browser's current domain, so the search bar always
            // targets the domain being shown.
            this._entityBrowserCtl.CurrentDomainChanged += this.OnCurrentDomainChanged;
            // Search starts with all properties checked, so every searchable property is queried
            // until the user narrows the criteria.
            this._searchBar.AllPropertiesCheckBoxIsChecked = true;
            this._searchBar.OnChangePropertiesCommand = ActionCommandAsync.Create(this.ChangeCriteriaAsync);
            this._searchBar.OnBackCommand = ActionCommandAsync.Create(this.HideSearchAsync);
            this._searchBar.IsChecked = false;
            // Delayed search makes the browser wait for typing to pause instead of querying on
            // every keystroke.
            this._entityBrowserCtl.DelayedSearchIsEnabled = true;
        }

        /// <summary>
        /// Change the search criteria.
        /// </summary>
        /// <returns>The <see cref="ValueTask"/> representing the asynchronous operation.</returns>
        private async ValueTask ChangeCriteriaAsync()
        {
            // Nothing happens if the binding context is of another type.
            if (this.BindingContext is HitRulesFilterPageViewModel viewModel)
            {
                await viewModel.ShowSearchCriteriaAsync();
            }
        }

        /// <summary>
        /// Hide search.
        /// </summary>
        /// <returns>The <see cref="ValueTask"/> representing the asynchronous operation.</returns>
        private async ValueTask HideSearchAsync()
        {
            if (this.BindingContext is HitRulesFilterPageViewModel viewModel)
            {
                await viewModel.HideSearchCriteriaAsync();
            }

            // The search bar is hidden even when the binding context is not this view model.
            await this._searchBar.HideAsync(true, true);
        }

        /// <summary>
        /// Event handler for filter the hit rule list.
        /// </summary>
        /// <param name="cb">The checkbox selected.</param>
        /// <param name="args">The select item changed events on the checkbox list.</param>
        private void OnHitTypeFilter(SelectionCheckBox cb, ItemSelectedEventArgs args)
        {
            if (this.BindingContext is HitRulesFilterPageViewModel viewModel)
            {
                viewModel.ShowSearchCriteria();
            }
        }

        /// <summary>
        /// Event handler for navigating to the search pane options from search field.
        /// </summary>
        /// <param name="cb">The checkbox selected.</param>
        /// <param name="e">The select item changed events on the checkbox list.</param>
        private void OnSearchBarNavigationTypeFilter(SelectionCheckBox cb, ItemSelectedEventArgs e)
        {
            if (this.BindingContext is HitRulesFilterPageViewModel viewModel)
            {
                // Passing true marks that the criteria pane was opened from the search field.
                viewModel.ShowSearchCriteria(true);
            }
        }

        /// <summary>
        /// Event handler for navigating to the search pane options.
        /// </summary>
        /// <param name="cb">The checkbox selected.</param>
        /// <param name="e">The select item changed events on the checkbox list.</param>
        private async void OnSearchAsync(SelectionCheckBox cb, ItemSelectedEventArgs e)
        {
            await this.ChangeCriteriaAsync();
        }

        /// <summary>
        /// Search Pane filter selected.
        /// </summary>
        /// <param name="sender">The event sender object.</param>
        /// <param name="e">The item selected event arguments.</param>
        private async void OnFilterSelected(object sender, ItemSelectedEventArgs e)
        {
            if (this.BindingContext is HitRulesFilterPageViewModel entityBrowserViewModel &&
                e.SelectedItem is SelectableView selectableView &&
                selectableView.Entity is DomainObject domainObject)
            {
                // Distinct domains are used as they are. Only other domains get a rebuilt query.
                if (domainObject is DistinctDomain distinctDomain)
                {
                    entityBrowserViewModel.SelectedFilterDomain = distinctDomain;
                    // The text is cleared before it is passed on, so the new domain opens
                    // unfiltered rather than reusing text typed for the previous domain.
                    this._searchBar.SearchText = string.Empty;
                    await this._entityBrowserCtl.SetNewDomainAsync(domainObject, this._searchBar.SearchText);
                }
                else
                {
                    var newSearchQuery = entityBrowserViewModel.SelectedDomain?.ActiveQuery.Clone();
                    if (newSearchQuery == null)
                    {
                        return;
                    }

                    // The configurator is a lambda, so it reads the search bar's text and
                    // searchable properties each time it runs, not when it is assigned. Clearing
                    // the text below does not remove later typed text from the query.
                    newSearchQuery.FluentSearchContextConfigurator = searchQuery =>
                    {
                        // Distinct values are requested so the filter domain lists each value
                        // once.
                        searchQuery.AssignDistinctValues(true);

                        // configure search query WhereClause instance
                        searchQuery.WhereClause().Or(c =>
                        {
                            // get the current where clause and
                            if (!string.IsNullOrWhiteSpace(this._searchBar.SearchText))
                            {
                                // create sub expression, do not specify having 'or' clause for the whole expression
                                c.Expression(e1 =>
                                {
                                    // create the expression for each property
                                    foreach (var propertyName in this._searchBar.SearchableProperties)
                                    {
                                        e1.Or(d => d.Property(propertyName).Text().Contain(this._searchBar.SearchText));
                                    }
                                });
                            }
                        });
                    };

                    // The cloned query is stored on the selected domain. The view model's original
                    // active query is left as it was.
                    domainObject.ActiveQuery = newSearchQuery;
                    entityBrowserViewModel.SelectedFilterDomain = domainObject;
                    this._searchBar.SearchText = string.Empty;
                    await this._entityBrowserCtl.SetNewDomainAsync(domainObject, this._searchBar.SearchText);
                }
            }
        }

        /// <summary>
        /// Event handler for size changed on this page.
        /// </summary>
        /// <param name="sender">The event sender object.</param>
        /// <param name="eventArgs">The event arguments.</param>
        private void OnSizeChanged(object sender, EventArgs eventArgs)
        {
            if (this.BindingContext is HitRulesFilterPageViewModel viewModel)
            {
                // Visibility depends only on the platform, not on the new size. Running it on
                // every size change also covers a binding context that was set after construction.
                viewModel.IsFiltersPaneVisible = DevicePlatformHelper.IsDesktop;
            }
        }

        /// <summary>
        /// The event handler for domain type change.
        /// </summary>
        /// <param name="sender">The event sender object.</param>
        /// <param name="eventArgs">The event arguments.</param>
        private void OnCurrentDomainChanged(object sender, EventArgs eventArgs)
        {
            // The update runs on the main thread, whichever thread raised the event, because it
            // changes a control property.
            Device.BeginInvokeOnMainThread(() =>
            {
                // If the current domain is not a Domain, the previous searchable properties stay
                // on the search bar.
                if (this._entityBrowserCtl.CurrentDomain is Domain domain)
                {
                    this._searchBar.SearchableProperties = domain.SearchableProperties;
                }
            });
        }
    }
}
