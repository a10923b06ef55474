/*
 * Builds the search page in code: it registers converters, a binding proxy and both row templates
 * as page resources, then lays out a header, a search panel and a results row. The errors list,
 * results list, no-results label and busy spinner all share row 2. The no-results label shows only
 * when the AND converter gets true from all three of its bindings: the inverted result count, the
 * negated IsBusy and the inverted error count.
 */
using Lantedor.Mobile.Windows.Controls.Controls;

namespace Lantedor.Mobile.Maps.Pages.Views
{
    using Lantedor.Mobile.Core.Mvvm;
    using Lantedor.Mobile.Maps.Converters;
    using Lantedor.Mobile.UI.Core.Behaviors;
    using Lantedor.Mobile.UI.Core.Components;
    using Lantedor.Mobile.UI.Core.Converters;
    using Lantedor.Mobile.UI.Core.Effects;
    using Lantedor.Mobile.Windows.Controls;
    using Lantedor.Mobile.Windows.Controls.Converters;
    using Lantedor.Resources;
    using Plugin.Segmented.Control;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using Xamarin.Forms.Xaml;

    [XamlFilePath("Pages/SearchPage.xaml")]
    public partial class SearchPage : ModalContentPage
    {
        /// <summary>
        /// Builds the page in code; children added to row 2 later are drawn above earlier ones, so
        /// the busy spinner and no-results label sit over the results list.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            var iconConverter = new EnumToIconConverter();
            var distanceConverter = new DistanceConverter();
            var isNotNullConverter = new IsNullToBooleanConverter();
            var isStringNotEmptyConverter = new IsStringNotEmptyToBooleanConverter();
            var pageContextProxy = new BindingProxy();
            var stringLengthConverter = new StringLengthGreaterThanConverter();
            var invertedCountConverter = new CountToBooleanConverter();
            var countConverter = new CountToBooleanConverter();
            var notConverter = new NotConverter();
            var multiBooleanAndConverter = new MultiBooleanAndConverter();
            var locationTemplate = CreateSearchResultTemplate();
            var entityTemplate = new DataTemplate();

            var grid = new ExtendedGrid();
            var header = new ExtendedAbsoluteLayout();
            var titleLabel = new ExtendedLabel();
            var cancelLabel = new ExtendedLabel();
            var errorsList = new ItemsControlStackLayout();
            var errorTemplate = new DataTemplate();
            var list = new ExtendedListView();
            var templateSelector = new SearchResultDataTemplateSelector();
            var searchPanel = new ExtendedStackLayout();
            var searchView = new SearchView();
            var searchModes = new ExtendedSegmentedControl();
            var entitiesOption = new GenSegmentedControlOption();
            var locationsOption = new GenSegmentedControlOption();
            var noResultsLabel = new Label();
            var noResultsVisibility = new MultiBinding();
            var busyIndicator = new ActivityIndicator();

            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("SearchPageCtl", this);
            if (StyleId == null) StyleId = "SearchPageCtl";
            nameScope.RegisterName("ErrorsList", errorsList);
            if (errorsList.StyleId == null) errorsList.StyleId = "ErrorsList";
            nameScope.RegisterName("List", list);
            if (list.StyleId == null) list.StyleId = "List";
            SearchPageCtl = this;
            ErrorsList = errorsList;
            List = list;

            Resources = resources;
            resources.Add("IconConverter", iconConverter);
            resources.Add("DistanceConverter", distanceConverter);
            isNotNullConverter.IsInverted = true;
            resources.Add("IsNotNullToBooleanConverter", isNotNullConverter);
            resources.Add("IsStringNotEmptyToBooleanConverter", isStringNotEmptyConverter);
            pageContextProxy.SetBinding(BindingProxy.DataProperty, new Binding("BindingContext", source: this));
            resources.Add("PageContextProxy", pageContextProxy);
            resources.Add("StringLengthGreaterThanConverter", stringLengthConverter);
            invertedCountConverter.HigherThan = 0;
            invertedCountConverter.IsInverted = true;
            resources.Add("InvertedCountToVisibleConverter", invertedCountConverter);
            countConverter.HigherThan = 0;
            resources.Add("CountToVisibleConverter", countConverter);
            resources.Add("NotConverter", notConverter);
            resources.Add("MultiBooleanAndConverter", multiBooleanAndConverter);
            resources.Add("LocationTemplate", locationTemplate);
            ((IDataTemplate)entityTemplate).LoadTemplate = new SearchResultTemplateLoader
            {
                parentValues = new object[] { entityTemplate, resources, this },
                root = this
            }.LoadDataTemplate;
            resources.Add("EntityTemplate", entityTemplate);

            SetValue(ViewModelHelper.AutowireViewModelProperty, (bool?)true);
            SetDynamicResource(BackgroundColorProperty, "BackgroundColor");
            NavigationPage.SetHasNavigationBar(this, false);

            grid.RowSpacing = 0;
            grid.Effects.Add(new SafeAreaPaddingEffect());
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            Grid.SetRow(header, 0);
            header.Padding = new Thickness(16, 8);
            header.SetDynamicResource(BackgroundColorProperty, "NavigationBackgroundColor");

            AbsoluteLayout.SetLayoutBounds(titleLabel, new Rectangle(0.5, 0, 0.6, 1));
            AbsoluteLayout.SetLayoutFlags(titleLabel, AbsoluteLayoutFlags.All);
            titleLabel.FontSize = 16;
            titleLabel.HorizontalTextAlignment = TextAlignment.Center;
            titleLabel.SetBinding(Label.TextProperty, Localized("STR_SEARCH"));
            titleLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundColor");
            titleLabel.VerticalTextAlignment = TextAlignment.Center;
            header.Children.Add(titleLabel);

            cancelLabel.SetBinding(TapGesture.CommandProperty, new Binding("CancelCommand"));
            AbsoluteLayout.SetLayoutBounds(cancelLabel, new Rectangle(1, 0, 0.2, 1));
            AbsoluteLayout.SetLayoutFlags(cancelLabel, AbsoluteLayoutFlags.All);
            cancelLabel.FontSize = 16;
            cancelLabel.StyleId = "btnCancelMapSearch";
            cancelLabel.SetBinding(Label.TextProperty, Localized("STR_CANCEL"));
            cancelLabel.SetDynamicResource(Label.TextColorProperty, "Accent");
            cancelLabel.VerticalTextAlignment = TextAlignment.Center;
            header.Children.Add(cancelLabel);
            grid.Children.Add(header);

            Grid.SetRow(errorsList, 2);
            errorsList.BackgroundColor = Color.Transparent;
            errorsList.HorizontalOptions = LayoutOptions.Center;
            errorsList.SetBinding(ItemsControlViewBase.ItemsSourceProperty, new Binding("Errors"));
            errorsList.VerticalOptions = LayoutOptions.Center;
            ((IDataTemplate)errorTemplate).LoadTemplate = new SearchErrorTemplateLoader
            {
                parentValues = new object[] { errorTemplate, errorsList, grid, this },
                root = this
            }.LoadDataTemplate;
            errorsList.SetValue(ItemsControlViewBase.ItemTemplateProperty, errorTemplate);
            grid.Children.Add(errorsList);

            Grid.SetRow(list, 2);
            list.BackgroundColor = Color.Transparent;
            list.SetBinding(ListView.ItemsSourceProperty, new Binding("SearchResults"));
            list.RowHeight = 52;
            list.SetDynamicResource(ListView.SeparatorColorProperty, "SeparatorColor");
            list.SeparatorVisibility = SeparatorVisibility.Default;
            list.VerticalOptions = LayoutOptions.FillAndExpand;
            templateSelector.EntityTemplate = entityTemplate;
            templateSelector.LocationTemplate = locationTemplate;
            list.ItemTemplate = templateSelector;
            grid.Children.Add(list);

            Grid.SetRow(searchPanel, 1);
            searchPanel.Margin = new Thickness(0, 0, 0, 4);
            searchPanel.Padding = new Thickness(0, 0, 0, 12);
            searchPanel.SetValue(ShadowEffect.ColorProperty, Color.Black);
            searchPanel.SetValue(ShadowEffect.DistanceXProperty, 0d);
            searchPanel.SetValue(ShadowEffect.DistanceYProperty, 4d);
            searchPanel.SetValue(ShadowEffect.HasShadowProperty, true);
            searchPanel.SetValue(ShadowEffect.RadiusProperty, 4d);
            searchPanel.SetDynamicResource(BackgroundColorProperty, "BackgroundColor");
            searchPanel.Orientation = StackOrientation.Vertical;

            searchView.Padding = new Thickness(0);
            searchView.SetDynamicResource(BackgroundColorProperty, "BackgroundColor");
            searchView.SetBinding(SearchView.SearchStringProperty, new Binding("SearchString", BindingMode.TwoWay));
            searchView.SetValue(SearchView.ShowFilterProperty, false);
            searchPanel.Children.Add(searchView);

            searchModes.Margin = new Thickness(12, -5, 12, 0);
            searchModes.HeightRequest = 40;
            searchModes.HorizontalOptions = LayoutOptions.FillAndExpand;
            searchModes.SetBinding(IsVisibleProperty, new Binding("GeoLocationEnabled"));
            searchModes.SetBinding(SegmentedControl.SelectedSegmentProperty, new Binding("SelectedSearchMode", BindingMode.TwoWay));
            searchModes.SetDynamicResource(SegmentedControl.SelectedTextColorProperty, "LightTextBrush");
            searchModes.SetDynamicResource(SegmentedControl.TextColorProperty, "Accent");
            searchModes.SetDynamicResource(SegmentedControl.TintColorProperty, "Accent");

            entitiesOption.HorizontalOptions = LayoutOptions.FillAndExpand;
            entitiesOption.StyleId = "scEntitiesMapSearch";
            entitiesOption.SetBinding(SegmentedControlOption.TextProperty, Localized("STR_ENTITIES"));
            searchModes.Children.Add(entitiesOption);

            locationsOption.HorizontalOptions = LayoutOptions.FillAndExpand;
            locationsOption.StyleId = "scLocationMapSearch";
            locationsOption.SetBinding(SegmentedControlOption.TextProperty, Localized("STR_LOCATIONS"));
            searchModes.Children.Add(locationsOption);
            searchPanel.Children.Add(searchModes);
            grid.Children.Add(searchPanel);

            Grid.SetRow(noResultsLabel, 2);
            noResultsLabel.FontSize = 14;
            noResultsLabel.HorizontalOptions = LayoutOptions.Center;
            noResultsLabel.SetBinding(Label.TextProperty, Localized("STR_NORESULTS"));
            noResultsLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundColor");
            noResultsLabel.VerticalOptions = LayoutOptions.Center;
            noResultsVisibility.Converter = multiBooleanAndConverter;
            noResultsVisibility.Bindings.Add(new Binding("SearchResults.Count", converter: invertedCountConverter));
            noResultsVisibility.Bindings.Add(new Binding("IsBusy", converter: notConverter));
            noResultsVisibility.Bindings.Add(new Binding("Errors.Count", converter: invertedCountConverter));
            noResultsLabel.SetBinding(IsVisibleProperty, noResultsVisibility);
            grid.Children.Add(noResultsLabel);

            Grid.SetRow(busyIndicator, 2);
            busyIndicator.HeightRequest = 32;
            busyIndicator.HorizontalOptions = LayoutOptions.Center;
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy"));
            busyIndicator.SetBinding(IsVisibleProperty, new Binding("IsBusy"));
            busyIndicator.VerticalOptions = LayoutOptions.Center;
            busyIndicator.WidthRequest = 32;
            busyIndicator.SetDynamicResource(ActivityIndicator.ColorProperty, "ForegroundColor");
            grid.Children.Add(busyIndicator);

            Content = grid;
        }

        /// <summary>
        /// Passes a null service provider, so the resource extension must build its binding from
        /// Source alone.
        /// </summary>
        private static BindingBase Localized(string key)
        {
            return ((IMarkupExtension<BindingBase>)new ResourceExtension { Source = key }).ProvideValue(null);
        }

        /// <summary>
        /// The elements whose resources the row templates read, nearest first.
        /// </summary>
        private sealed partial class SearchResultTemplateLoader
        {
            /// <summary>
            /// For entity rows this holds the entity template, the resource dictionary and the
            /// page, in that order. The lookup only checks VisualElement entries, so it skips the
            /// first two and finds keys through the page's Resources.
            /// </summary>
            internal object[] parentValues;
            internal SearchPage root;
        }

        private sealed partial class SearchErrorTemplateLoader
        {
            /// <summary>
            /// Holds the error template, the errors list, the grid and the page, in that order.
            /// </summary>
            internal object[] parentValues;
            internal SearchPage root;
        }
    }
}
