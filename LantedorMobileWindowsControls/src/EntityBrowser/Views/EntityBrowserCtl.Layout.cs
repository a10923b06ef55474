/*
 * Builds the control's view in code: it registers converters, binding proxies and item templates
 * as resources, then fills a four-row grid with a search bar, breadcrumb, entity list and
 * multi-selection action bar, each bound to BindingContext.
 */
using Lantedor.Enums;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.UI.Core.Behaviors;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.UI.Core.Converters;
using Lantedor.Mobile.UI.Core.Effects;
using Lantedor.Mobile.Windows.Controls.Behaviors;
using Lantedor.Mobile.Windows.Controls.Controls;
using Lantedor.Mobile.Windows.Controls.Converters;
using Lantedor.Mobile.Windows.Controls.EntityBrowser.ViewModels;
using Lantedor.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Windows.Controls.EntityBrowser.Views
{
    using ListView = Xamarin.Forms.ListView;

    /// <summary>
    /// Represents an EntityBrowserCtl.
    /// </summary>
    public partial class EntityBrowserCtl : ExtendedContentView
    {
        /// <summary>
        /// Converters, proxies and templates are created first because the list view, footer,
        /// breadcrumb and action bar below reference them directly.
        /// </summary>
        private void InitializeComponent()
        {
            var enumToBoolConverter = new EnumToBoolConverter();
            var countToBoolConverter = new CountToBooleanConverter();
            var selectedItemsToShowConverter = new ValueToStringFormatConverter
            {
                BodyResource = "STR_SHOW",
                StringFormat = "{0} ({1})"
            };
            var resultsCountConverter = new ResultsCountConverter();
            var notConverter = new NotConverter();
            var multiBooleanAndConverter = new MultiBooleanAndConverter();

            var resources = new ResourceDictionary();
            resources.Add("EnumToBoolConverter", enumToBoolConverter);
            resources.Add("CountToBoolConverter", countToBoolConverter);
            resources.Add("SelectedItemsToShowConverter", selectedItemsToShowConverter);
            resources.Add("EntityToIconConverter", new EntityToIconConverter());
            resources.Add("EntityToColorConverter", new EntityToColorConverter());
            resources.Add("StringLengthGreaterThanConverter", new StringLengthGreaterThanConverter());
            resources.Add("EntityToNameConverter", new EntityToNameConverter());
            resources.Add("ResultsCountConverter", resultsCountConverter);
            resources.Add("NotConverter", notConverter);
            resources.Add("EntityAllowedSelectionConverter", new EntityAllowedSelectionConverter());
            resources.Add("MultiBooleanAndConverter", multiBooleanAndConverter);
            resources.Add("MultiSelectableConverter", new ItemMultiSelectableConverter());

            var pageContextProxy = new BindingProxy();
            pageContextProxy.SetBinding(BindingProxy.DataProperty, new Binding("BindingContext", source: this));
            resources.Add("PageContextProxy", pageContextProxy);

            var multiSelectableEntityTypesProxy = new BindingProxy();
            multiSelectableEntityTypesProxy.SetBinding(BindingProxy.DataProperty, new Binding("BindingContext.MultiSelectableEntityTypes", source: this));
            resources.Add("MultiSelectableEntityTypesProxy", multiSelectableEntityTypesProxy);

            var groupTemplate = CreateEntityGroupItemTemplate();
            var areaTemplate = new DataTemplate(LoadAreaTemplate);
            var peopleTemplate = LoadPeopleTemplate();
            var entityTemplate = LoadEntityTemplate();
            resources.Add("GroupTemplate", groupTemplate);
            resources.Add("AreaTemplate", areaTemplate);
            resources.Add("PeopleTemplate", peopleTemplate);
            resources.Add("EntityTemplate", entityTemplate);

            ctl = this;
            if (StyleId == null) StyleId = "ctl";
            SetValue(ViewModelHelper.AutowireViewModelProperty, (bool?)true);
            Resources = resources;

            // Body
            _body = new ExtendedGrid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0d,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            if (_body.StyleId == null) _body.StyleId = "_body";
            _body.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            _body.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            _body.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            _body.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Search bar
            _searchBar = new SearchView();
            if (_searchBar.StyleId == null) _searchBar.StyleId = "_searchBar";
            Grid.SetRow(_searchBar, 0);
            _searchBar.SetBinding(SearchView.FilterCommandProperty, new Binding("FilterCommand"));
            _searchBar.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFlat", converter: notConverter));
            _searchBar.SetBinding(SearchView.SearchCommandProperty, new Binding("SearchCommand"));
            _searchBar.SetBinding(SearchView.SearchStringProperty, new Binding("SearchText", BindingMode.TwoWay));
            _searchBar.SetBinding(SearchView.ShowFilterProperty, new Binding("CanFilter"));
            _searchBar.VerticalOptions = LayoutOptions.Start;
            _body.Children.Add(_searchBar);

            // Entity list
            _entityListView = new ExtendedListView();
            if (_entityListView.StyleId == null) _entityListView.StyleId = "_entityListView";
            Grid.SetRow(_entityListView, 2);
            _entityListView.Margin = new Thickness(12d, 0d, 0d, 0d);
            _entityListView.BackgroundColor = Color.Transparent;
            _entityListView.GroupHeaderTemplate = groupTemplate;
            _entityListView.SetBinding(ListView.IsGroupingEnabledProperty, new Binding("IsGroupingEnabled"));
            _entityListView.IsPullToRefreshEnabled = true;
            _entityListView.SetBinding(ListView.IsRefreshingProperty, new Binding("IsBusy", BindingMode.OneWay));
            _entityListView.SetBinding(VisualElement.IsVisibleProperty, new Binding("ViewMode", converter: enumToBoolConverter, converterParameter: ViewModeEnum.ListView));
            _entityListView.SetBinding(ExtendedListView.ItemLongPressCommandProperty, new Binding("StartedMultiSelectionCommand"));
            _entityListView.SetBinding(ListView.ItemsSourceProperty, new Binding("Entities"));
            _entityListView.SetBinding(ListView.RefreshCommandProperty, new Binding("RefreshCommand"));
            _entityListView.SetDynamicResource(ListView.RefreshControlColorProperty, "Accent");
            _entityListView.SetBinding(ListView.RowHeightProperty, new Binding("RowSize"));
            _entityListView.SelectionMode = ListViewSelectionMode.None;
            _entityListView.SetDynamicResource(ListView.SeparatorColorProperty, "SeparatorColor");
            _entityListView.VerticalOptions = LayoutOptions.FillAndExpand;
            _entityListView.ItemTemplate = new EntityDataTemplateSelector
            {
                AreaTemplate = areaTemplate,
                EntityTemplate = entityTemplate,
                GroupTemplate = groupTemplate,
                PeopleTemplate = peopleTemplate
            };

            var scrollToTopBehavior = new ScrollToTopBehavior();
            scrollToTopBehavior.SetBinding(ScrollToTopBehavior.RefreshableProperty, new Binding("."));
            _entityListView.Behaviors.Add(scrollToTopBehavior);

            // List footer
            var footerGrid = new ExtendedGrid();
            var footerStack = new ExtendedStackLayout
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var resultCountLabel = new Label
            {
                Margin = new Thickness(0d, 12d, 0d, 12d),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                StyleId = "lblResultCountEntityBrowserCtl"
            };
            resultCountLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy", BindingMode.OneWay, notConverter));
            resultCountLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundColorSecondary");
            var resultCountBinding = new MultiBinding { Converter = resultsCountConverter };
            resultCountBinding.Bindings.Add(new Binding("EntityCount"));
            resultCountBinding.Bindings.Add(new Binding("TooManyResults"));
            resultCountLabel.SetBinding(Label.TextProperty, resultCountBinding);
            footerStack.Children.Add(resultCountLabel);

            var useSearchLabel = new Label
            {
                Margin = new Thickness(0d, 2d, 0d, 8d),
                FontSize = 20d,
                HorizontalOptions = LayoutOptions.Center
            };
            var useSearchText = new ResourceExtension { Source = "STE_LABEL_USE_SEARCH" };
            useSearchLabel.SetBinding(Label.TextProperty, ((IMarkupExtension<BindingBase>)useSearchText).ProvideValue(null));
            useSearchLabel.SetDynamicResource(Label.TextColorProperty, "Accent");
            var useSearchVisibleBinding = new MultiBinding { Converter = multiBooleanAndConverter };
            useSearchVisibleBinding.Bindings.Add(new Binding("TooManyResults"));
            useSearchVisibleBinding.Bindings.Add(new Binding("IsVisible", source: _searchBar));
            useSearchLabel.SetBinding(VisualElement.IsVisibleProperty, useSearchVisibleBinding);
            useSearchLabel.Behaviors.Add(new TapToFocusBehavior { VisualElementToFocus = _searchBar });
            useSearchLabel.Behaviors.Add(new TappedAnimationBehavior());
            footerStack.Children.Add(useSearchLabel);

            footerGrid.Children.Add(footerStack);
            _entityListView.Footer = footerGrid;
            _body.Children.Add(_entityListView);

            // Breadcrumb
            var breadcrumb = new BreadcrumbEntity();
            Grid.SetRow(breadcrumb, 1);
            breadcrumb.SetValue(ShadowEffect.ColorProperty, Color.Black);
            breadcrumb.SetValue(ShadowEffect.DistanceXProperty, 0d);
            breadcrumb.SetValue(ShadowEffect.DistanceYProperty, 4d);
            breadcrumb.SetValue(ShadowEffect.HasShadowProperty, true);
            breadcrumb.SetValue(ShadowEffect.RadiusProperty, 4d);
            var breadcrumbViewModelBinding = new ViewModelBinding { PropertyName = "BreadcrumbEntity" };
            breadcrumbViewModelBinding.BindingContext = this;
            breadcrumb.SetValue(ViewModelHelper.ViewModelBindingProperty, breadcrumbViewModelBinding);
            breadcrumb.SetDynamicResource(VisualElement.BackgroundColorProperty, "BackgroundColor");
            breadcrumb.HorizontalOptions = LayoutOptions.FillAndExpand;
            breadcrumb.SetBinding(VisualElement.IsVisibleProperty, new Binding("Data.IsBreadcrumbVisible", source: pageContextProxy));
            _body.Children.Add(breadcrumb);

            // Multi-selection actions
            var multiselectionActionView = new MultiselectionActionView();
            Grid.SetRow(multiselectionActionView, 3);
            multiselectionActionView.SetBinding(MultiselectionActionView.HasMultipleOptionalActionsProperty, new Binding("SelectedItems.Count", converter: countToBoolConverter));
            multiselectionActionView.SetValue(MultiselectionActionView.HasOneOptionalActionProperty, true);
            multiselectionActionView.SetBinding(VisualElement.IsVisibleProperty, new Binding("Data.SelectionMode", BindingMode.OneWay, enumToBoolConverter, SelectionModeEnum.MultiSelection, source: pageContextProxy));
            var mainActionIcon = new IconExtension { Source = Icons.Play };
            multiselectionActionView.MainActionIcon = (string)((IMarkupExtension)mainActionIcon).ProvideValue(null);
            multiselectionActionView.SetBinding(MultiselectionActionView.MainActionTextProperty, new Binding("SelectedItems.Count", converter: selectedItemsToShowConverter));
            multiselectionActionView.SetBinding(MultiselectionActionView.MainCommandProperty, new Binding("PlaySelectionCommand"));
            multiselectionActionView.SetBinding(MultiselectionActionView.OptionalActionsCommandProperty, new Binding("MoreActionsCommand"));
            multiselectionActionView.SetBinding(MultiselectionActionView.ShowMainActionProperty, new Binding("CanPlaySelection"));
            multiselectionActionView.SetBinding(MultiselectionActionView.UniqueOptionalActionNameProperty, new Binding("SelectAllText"));

            var slideInOutBehavior = new SlideInOutBehavior
            {
                SlideDirection = SlideDirection.Up,
                ConditionValue = SelectionModeEnum.MultiSelection
            };
            slideInOutBehavior.SetValue(BindingBehavior<VisualElement>.PropertyNameProperty, "SelectionMode");
            multiselectionActionView.Behaviors.Add(slideInOutBehavior);

            var busyTrigger = new DataTrigger(typeof(MultiselectionActionView))
            {
                Binding = new Binding("IsBusy"),
                Value = "True"
            };
            busyTrigger.Setters.Add(new Setter { Property = VisualElement.InputTransparentProperty, Value = true });
            busyTrigger.Setters.Add(new Setter { Property = VisualElement.OpacityProperty, Value = Application.Current.Resources["DisabledOpacity"] });
            multiselectionActionView.Triggers.Add(busyTrigger);
            _body.Children.Add(multiselectionActionView);

            Content = _body;
        }
    }
}
