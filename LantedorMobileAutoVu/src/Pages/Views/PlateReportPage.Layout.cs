/*
 * Builds the plate report page in code. A grouped list and a two-column tile grid share the
 * Results binding, and IsListMode shows exactly one of them. Toolbar items switch the mode and
 * open the filters, and each layout's footer shows the result count and a filter hint.
 */
using Lantedor.Enums;
using Lantedor.Mobile.AutoVu.Converters;
using Lantedor.Mobile.AutoVu.Pages.ViewModels;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.UI.Core.Behaviors;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.UI.Core.Converters;
using Lantedor.Mobile.Windows.Controls;
using Lantedor.Mobile.Windows.Controls.Converters;
using Lantedor.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FlowListView = Lantedor.Mobile.Windows.Controls.ListView.FlowListView;

namespace Lantedor.Mobile.AutoVu.Pages.Views
{
    /// <summary>
    /// Represents the page that reports plate reads, as a list or as a grid.
    /// </summary>
    public partial class PlateReportPage : ExtendedContentPage
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="PlateReportPage"/> class.
        /// </summary>
        public PlateReportPage()
        {
            InitializeComponent();
        }
        #endregion

        private void InitializeComponent()
        {
            var notConverter = new NotConverter();
            var isListModeImageSourceConverter = new IsListModeImageSourceConverter();
            var resultsCountConverter = new ResultsCountConverter();
            var multiBooleanAndConverter = new MultiBooleanAndConverter();

            // Gives templates access to the view model of the page.
            var pageContextProxy = new BindingProxy();
            pageContextProxy.SetBinding(BindingProxy.DataProperty, new Binding("BindingContext", source: this));

            var groupTemplate = CreateGroupHeaderTemplate();

            Resources = new ResourceDictionary
            {
                { "NotConverter", notConverter },
                { "IsListModeImageSourceConverter", isListModeImageSourceConverter },
                { "RelativeDateConverter", new RelativeDateToStringConverter { ConvertToLocal = false } },
                { "PlateItemToTitleConverter", new PlateItemToTitleConverter() },
                { "IsNullToBooleanConverter", new IsNullToBooleanConverter() },
                { "IsNotNullToBooleanConverter", new IsNullToBooleanConverter { IsInverted = true } },
                { "ResultsCountConverter", resultsCountConverter },
                { "MultiBooleanAndConverter", multiBooleanAndConverter },
                { "ShortDatetimeToNativeConverter", new ShortDateTimeToStringConverter() },
                { "PageContextProxy", pageContextProxy },
                { "GroupTemplate", groupTemplate },
            };

            SetBinding(TitleProperty, CreateResourceBinding("STR_PLATES"));

            // Link the width of the page to the page width of the view model.
            SetBinding(WidthProperty, new Binding(nameof(PlateReportPageViewModel.PageWidth), BindingMode.OneWayToSource));

            SetValue(ViewModelHelper.AutowireViewModelProperty, (bool?)true);

            // Link busy state between view model and view.
            SetBinding(IsBusyProperty, new Binding(nameof(PlateReportPageViewModel.IsBusy)));

            #region Toolbar
            var viewModeItem = new ToolbarItem { AutomationId = "View" };
            viewModeItem.SetBinding(MenuItem.CommandProperty, new Binding("SwitchModeCommand"));
            viewModeItem.SetBinding(MenuItem.IconProperty,
                                    new Binding(nameof(PlateReportPageViewModel.IsListMode),
                                                converter: isListModeImageSourceConverter));
            viewModeItem.Order = ToolbarItemOrder.Primary;
            viewModeItem.Priority = 0;
            viewModeItem.SetBinding(MenuItem.TextProperty, CreateResourceBinding("STE_LABEL_VIEW"));
            ToolbarItems.Add(viewModeItem);

            var filterItem = new ToolbarItem { AutomationId = "Filter" };
            filterItem.SetBinding(MenuItem.CommandProperty, new Binding(nameof(PlateReportPageViewModel.FilterCommand)));
            filterItem.Order = ToolbarItemOrder.Primary;
            filterItem.Priority = 1;

            var filterIcon = new FontImageSource { FontFamily = "GenFont" };
            var filterGlyph = new IconExtension { ToXamlUnicode = true, Source = Icons.Filter };
            filterIcon.Glyph = (string)((IMarkupExtension)filterGlyph).ProvideValue(null);
            filterIcon.Size = 24;
            filterIcon.SetDynamicResource(FontImageSource.ColorProperty, "Accent");
            filterItem.IconImageSource = filterIcon;
            ToolbarItems.Add(filterItem);
            #endregion

            #region List layout
            var listView = new ExtendedListView
            {
                BackgroundColor = Color.Transparent,
                GroupHeaderTemplate = groupTemplate,
                HasUnevenRows = true,
                IsGroupingEnabled = true,
                IsPullToRefreshEnabled = true,
            };
            listView.SetBinding(ListView.IsRefreshingProperty, new Binding(nameof(PlateReportPageViewModel.IsBusy)));
            listView.SetBinding(IsVisibleProperty, new Binding(nameof(PlateReportPageViewModel.IsListMode)));
            listView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, new Binding(nameof(PlateReportPageViewModel.Results)));
            listView.SetBinding(ListView.RefreshCommandProperty, new Binding(nameof(PlateReportPageViewModel.RefreshCommand)));
            listView.SeparatorVisibility = SeparatorVisibility.None;
            listView.ItemTemplate = new DataTemplate(LoadPlateResultTemplate);

            var listFooter = new ExtendedGrid();
            listFooter.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            listFooter.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Footer that displays the number of results.
            var listResultsLabel = new Label
            {
                Margin = new Thickness(0, 12, 0, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
            };
            Grid.SetRow(listResultsLabel, 0);
            listResultsLabel.SetBinding(IsVisibleProperty, new Binding(nameof(PlateReportPageViewModel.IsBusy),
                                                                        BindingMode.OneWay,
                                                                        notConverter));
            listResultsLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundColorSecondary");
            listResultsLabel.VerticalOptions = LayoutOptions.Start;
            listResultsLabel.SetBinding(Label.TextProperty, new MultiBinding
            {
                Converter = resultsCountConverter,
                Bindings =
                {
                    new Binding("ResultsCount"),
                    new Binding("TooManyResults"),
                },
            });
            listFooter.Children.Add(listResultsLabel);

            // Hint to use filters when there are too many results.
            var listFilterLabel = new Label { Margin = new Thickness(0, 2, 0, 8) };
            Grid.SetRow(listFilterLabel, 1);
            listFilterLabel.SetBinding(TapGesture.CommandProperty, new Binding(nameof(PlateReportPageViewModel.FilterCommand)));
            listFilterLabel.FontSize = 20;
            listFilterLabel.HorizontalOptions = LayoutOptions.Center;
            listFilterLabel.SetBinding(Label.TextProperty, CreateResourceBinding("STR_USE_FILTERS"));
            listFilterLabel.SetDynamicResource(Label.TextColorProperty, "Accent");
            listFilterLabel.SetBinding(IsVisibleProperty, new MultiBinding
            {
                Converter = multiBooleanAndConverter,
                Bindings =
                {
                    new Binding("TooManyResults"),
                    new Binding(nameof(PlateReportPageViewModel.IsBusy), converter: notConverter),
                },
            });
            listFooter.Children.Add(listFilterLabel);

            listView.Footer = listFooter;
            #endregion

            #region Grid layout
            var flowListView = new FlowListView { BackgroundColor = Color.Transparent };
            flowListView.SetValue(FlowListView.FlowColumnCountProperty, (int?)2);
            flowListView.FlowGroupDisplayBinding = new Binding("Header");
            flowListView.SetBinding(FlowListView.FlowItemTappedCommandProperty,
                                    new Binding("Data.TappedCommand", source: pageContextProxy));
            flowListView.SetBinding(FlowListView.FlowItemsSourceProperty, new Binding(nameof(PlateReportPageViewModel.Results)));
            flowListView.HasUnevenRows = true;
            flowListView.IsGroupingEnabled = true;
            flowListView.IsPullToRefreshEnabled = true;
            flowListView.SetBinding(ListView.IsRefreshingProperty, new Binding(nameof(PlateReportPageViewModel.IsBusy)));
            flowListView.SetBinding(IsVisibleProperty, new Binding(nameof(PlateReportPageViewModel.IsListMode),
                                                                   converter: notConverter));
            flowListView.SetBinding(ListView.RefreshCommandProperty, new Binding(nameof(PlateReportPageViewModel.RefreshCommand)));
            flowListView.SeparatorVisibility = SeparatorVisibility.None;
            flowListView.GroupHeaderTemplate = CreateGroupHeaderTemplate();
            var flowColumnTemplateLoader = new PlateTileTemplateLoader();
            var flowColumnTemplate = new DataTemplate(flowColumnTemplateLoader.LoadDataTemplate);
            flowColumnTemplateLoader.parentValues = new object[] { flowColumnTemplate, flowListView, this };
            flowListView.SetValue(FlowListView.FlowColumnTemplateProperty, flowColumnTemplate);

            var flowFooter = new ExtendedStackLayout();

            // Footer that displays the number of results.
            var flowResultsLabel = new Label
            {
                Margin = new Thickness(0, 4),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
            };
            flowResultsLabel.SetBinding(IsVisibleProperty, new Binding(nameof(PlateReportPageViewModel.IsBusy),
                                                                        BindingMode.OneWay,
                                                                        notConverter));
            flowResultsLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundColor");
            flowResultsLabel.VerticalOptions = LayoutOptions.Start;
            flowResultsLabel.SetBinding(Label.TextProperty, new MultiBinding
            {
                Converter = resultsCountConverter,
                Bindings =
                {
                    new Binding("ResultsCount"),
                    new Binding("TooManyResults"),
                },
            });
            flowFooter.Children.Add(flowResultsLabel);

            // Hint to use filters when there are too many results.
            var flowFilterLabel = new Label { Margin = new Thickness(0, 2, 0, 8) };
            flowFilterLabel.SetBinding(TapGesture.CommandProperty, new Binding(nameof(PlateReportPageViewModel.FilterCommand)));
            flowFilterLabel.FontSize = 20;
            flowFilterLabel.HorizontalOptions = LayoutOptions.Center;
            flowFilterLabel.SetBinding(IsVisibleProperty, new Binding(nameof(PlateReportPageViewModel.TooManyResults)));
            flowFilterLabel.SetBinding(Label.TextProperty, CreateResourceBinding("STR_USE_FILTERS"));
            flowFilterLabel.SetDynamicResource(Label.TextColorProperty, "Accent");
            flowFooter.Children.Add(flowFilterLabel);

            flowListView.Footer = flowFooter;
            #endregion

            var listsLayout = new ExtendedStackLayout();
            listsLayout.Children.Add(listView);
            listsLayout.Children.Add(flowListView);

            var rootGrid = new ExtendedGrid();
            rootGrid.Children.Add(listsLayout);

            Content = rootGrid;
        }

        /// <summary>
        /// Turns a resource key into a binding, used for every localized text on this page.
        /// </summary>
        private static BindingBase CreateResourceBinding(string key)
        {
            var extension = new ResourceExtension { Source = key };
            return ((IMarkupExtension<BindingBase>)extension).ProvideValue(null);
        }
    }
}
