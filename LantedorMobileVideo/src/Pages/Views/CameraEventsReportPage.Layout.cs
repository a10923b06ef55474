/*
 * Builds the camera events report page in code: a dictionary of converters, two toolbar items, and
 * a grid that holds a grouped list, a two-column tile list and an event info control. The list and
 * the tiles bind the same Results, IsBusy and RefreshCommand, and both bind IsListMode, the tiles
 * through NotConverter, while the View toolbar item runs SwitchModeCommand. Loader classes build
 * the item and header views lazily: each one's LoadDataTemplate is set as a DataTemplate's loader,
 * and it reads converters from the page Resources by key.
 */
using System;
using System.Reactive.Linq;
using DryIoc;
using Lantedor.Enums;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.UI.Core.Behaviors;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.UI.Core.Converters;
using Lantedor.Mobile.Video.Controls.Views;
using Lantedor.Mobile.Video.Converters;
using Lantedor.Mobile.Windows.Controls.Controls;
using Lantedor.Mobile.Windows.Controls.Converters;
using Lantedor.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using FlowListView = Lantedor.Mobile.Windows.Controls.ListView.FlowListView;
using IconExtension = Lantedor.Mobile.Windows.Controls.IconExtension;

namespace Lantedor.Mobile.Video.Pages.Views
{
    public partial class CameraEventsReportPage : ExtendedContentPage
    {
        /// <summary>
        /// Resources is assigned here, before any template can load, because the loaders read
        /// converters from root.Resources by key. The converters that are also passed straight to
        /// bindings are kept in locals, so the dictionary and those bindings share the same
        /// instances.
        /// </summary>
        private void InitializeComponent()
        {
            var notConverter = new NotConverter();
            var isListModeImageSourceConverter = new IsListModeImageSourceConverter();
            var resultsCountConverter = new ResultsCountConverter();
            var multiBooleanOrConverter = new MultiBooleanOrConverter();
            var multiBooleanAndConverter = new MultiBooleanAndConverter();

            var resources = new ResourceDictionary
            {
                { "NotConverter", notConverter },
                { "IsListModeImageSourceConverter", isListModeImageSourceConverter },
                { "BookmarkMessageToDetailsConverter", new BookmarkMessageToDetailsConverter() },
                { "ResultsCountConverter", resultsCountConverter },
                { "RelativeDateConverter", new RelativeDateToStringConverter { ConvertToLocal = false } },
                { "BookmarkSecondaryTextConverter", new BookmarkToSecondaryTextConverter() },
                { "EventTypeToIconConverter", new EventTypeToIconConverter() },
                { "EventTypeToIconStringConverter", new EventTypeToIconStringConverter() },
                { "MultiBooleanOrConverter", multiBooleanOrConverter },
                { "MultiBooleanAndConverter", multiBooleanAndConverter }
            };

            ctl = this;
            Resources = resources;

            var groupTemplate = new DataTemplate();
            var groupTemplateLoader = new GroupTemplateLoader();
            groupTemplateLoader.parentValues = new object[] { groupTemplate, resources, this };
            groupTemplateLoader.root = this;
            ((IDataTemplate)groupTemplate).LoadTemplate = groupTemplateLoader.LoadDataTemplate;
            resources.Add("GroupTemplate", groupTemplate);

            SetBinding(TitleProperty, LocalizedText("STR_CAMERA_EVENTS"));
            SetBinding(WidthProperty, new Binding("PageWidth", BindingMode.OneWayToSource));
            SetValue(ViewModelHelper.AutowireViewModelProperty, (bool?)true);
            SetBinding(IsBusyProperty, new Binding("IsBusy", BindingMode.OneWay));
            StyleId = "CameraEventsReportPage";

            var viewModeItem = new ToolbarItem
            {
                AutomationId = "View"
            };
            viewModeItem.SetBinding(MenuItem.CommandProperty, new Binding("SwitchModeCommand"));
            viewModeItem.SetBinding(MenuItem.IconProperty, new Binding("IsListMode", converter: isListModeImageSourceConverter));
            viewModeItem.Order = ToolbarItemOrder.Primary;
            viewModeItem.Priority = 0;
            viewModeItem.SetBinding(MenuItem.TextProperty, LocalizedText("STE_LABEL_VIEW"));
            ToolbarItems.Add(viewModeItem);

            var filterItem = new ToolbarItem
            {
                Name = "Filter",
                AutomationId = "Filter"
            };
            filterItem.SetBinding(MenuItem.CommandProperty, new Binding("FilterCommand"));
            filterItem.Order = ToolbarItemOrder.Primary;
            filterItem.Priority = 1;
            var filterIcon = new FontImageSource
            {
                FontFamily = "GenFont",
                Glyph = (string)((IMarkupExtension)new IconExtension { ToXamlUnicode = true, Source = Icons.Filter }).ProvideValue(null),
                Size = 24
            };
            filterIcon.SetDynamicResource(FontImageSource.ColorProperty, "Accent");
            filterItem.IconImageSource = filterIcon;
            ToolbarItems.Add(filterItem);

            var mainGrid = new ExtendedGrid();

            var listView = new ExtendedListView
            {
                BackgroundColor = Color.Transparent,
                GroupHeaderTemplate = groupTemplate,
                HasUnevenRows = true,
                IsGroupingEnabled = true,
                IsPullToRefreshEnabled = true
            };
            listView.SetBinding(ListView.IsRefreshingProperty, new Binding("IsBusy", BindingMode.OneWay));
            listView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsListMode"));
            listView.SetBinding(ListView.ItemsSourceProperty, new Binding("Results"));
            listView.SetBinding(ListView.RefreshCommandProperty, new Binding("RefreshCommand"));
            listView.SeparatorVisibility = SeparatorVisibility.None;

            var itemTemplate = new DataTemplate();
            var itemTemplateLoader = new ListItemTemplateLoader();
            itemTemplateLoader.parentValues = new object[] { itemTemplate, listView, mainGrid, this };
            itemTemplateLoader.root = this;
            ((IDataTemplate)itemTemplate).LoadTemplate = itemTemplateLoader.LoadDataTemplate;
            listView.ItemTemplate = itemTemplate;

            var listFooter = new ExtendedGrid
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            var listResultsCountLabel = CreateResultsCountLabel(resultsCountConverter, multiBooleanAndConverter, notConverter);
            Grid.SetRow(listResultsCountLabel, 0);
            listFooter.Children.Add(listResultsCountLabel);

            var listUseFiltersLabel = CreateUseFiltersLabel(multiBooleanOrConverter);
            Grid.SetRow(listUseFiltersLabel, 1);
            listFooter.Children.Add(listUseFiltersLabel);

            listView.Footer = listFooter;
            mainGrid.Children.Add(listView);

            var flowListView = new FlowListView
            {
                BackgroundColor = Color.Transparent
            };
            flowListView.SetValue(FlowListView.FlowColumnCountProperty, (int?)2);
            flowListView.FlowGroupDisplayBinding = new Binding("Header");
            flowListView.SetBinding(FlowListView.FlowItemTappedCommandProperty, new Binding("GoToVideoCommand"));
            flowListView.SetBinding(FlowListView.FlowItemsSourceProperty, new Binding("Results"));
            flowListView.HasUnevenRows = true;
            flowListView.IsGroupingEnabled = true;
            flowListView.IsPullToRefreshEnabled = true;
            flowListView.SetBinding(ListView.IsRefreshingProperty, new Binding("IsBusy", BindingMode.OneWay));
            flowListView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsListMode", converter: notConverter));
            flowListView.SetBinding(ListView.RefreshCommandProperty, new Binding("RefreshCommand"));
            flowListView.SeparatorVisibility = SeparatorVisibility.None;

            var flowGroupHeaderTemplate = new DataTemplate();
            var flowGroupHeaderTemplateLoader = new FlowGroupHeaderTemplateLoader();
            flowGroupHeaderTemplateLoader.parentValues = new object[] { flowGroupHeaderTemplate, flowListView, mainGrid, this };
            flowGroupHeaderTemplateLoader.root = this;
            ((IDataTemplate)flowGroupHeaderTemplate).LoadTemplate = flowGroupHeaderTemplateLoader.LoadDataTemplate;
            flowListView.GroupHeaderTemplate = flowGroupHeaderTemplate;

            var flowColumnTemplate = new DataTemplate();
            var flowColumnTemplateLoader = new FlowColumnTemplateLoader();
            flowColumnTemplateLoader.parentValues = new object[] { flowColumnTemplate, flowListView, mainGrid, this };
            flowColumnTemplateLoader.root = this;
            ((IDataTemplate)flowColumnTemplate).LoadTemplate = flowColumnTemplateLoader.LoadDataTemplate;
            flowListView.SetValue(FlowListView.FlowColumnTemplateProperty, flowColumnTemplate);

            var flowFooter = new ExtendedStackLayout();
            flowFooter.Children.Add(CreateResultsCountLabel(resultsCountConverter, multiBooleanAndConverter, notConverter));
            flowFooter.Children.Add(CreateUseFiltersLabel(multiBooleanOrConverter));

            flowListView.Footer = flowFooter;
            mainGrid.Children.Add(flowListView);

            var eventInfoControl = new EventInfoControl();
            eventInfoControl.SetValue(ViewModelHelper.ViewModelBindingProperty, new ViewModelBinding
            {
                PropertyName = "EventInfoCtl",
                BindingContext = this
            });
            mainGrid.Children.Add(eventInfoControl);

            Content = mainGrid;
        }

        /// <summary>
        /// ResultsCountConverter turns ResultsCount and TooManyResults into the label's text. The
        /// label is visible only while IsBusy and NoCameraSelected are both false: each value is
        /// negated by NotConverter, then the two are combined by MultiBooleanAndConverter. Each
        /// footer calls this method, so each footer gets its own Label.
        /// </summary>
        private static Label CreateResultsCountLabel(IMultiValueConverter resultsCountConverter, IMultiValueConverter multiBooleanAndConverter, IValueConverter notConverter)
        {
            var label = new Label
            {
                Margin = new Thickness(0, 6, 0, 8),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            label.SetDynamicResource(Label.TextColorProperty, "ForegroundColorSecondary");
            label.SetBinding(Label.TextProperty, new MultiBinding
            {
                Converter = resultsCountConverter,
                Bindings =
                {
                    new Binding("ResultsCount"),
                    new Binding("TooManyResults")
                }
            });
            label.SetBinding(VisualElement.IsVisibleProperty, new MultiBinding
            {
                Converter = multiBooleanAndConverter,
                Bindings =
                {
                    new Binding("IsBusy", BindingMode.OneWay, notConverter),
                    new Binding("NoCameraSelected", BindingMode.OneWay, notConverter)
                }
            });
            return label;
        }

        /// <summary>
        /// The label shows when TooManyResults or NoCameraSelected holds, combined by
        /// MultiBooleanOrConverter. Tapping it runs FilterCommand through the TapGesture attached
        /// property, the same command as the Filter toolbar item.
        /// </summary>
        private static Label CreateUseFiltersLabel(IMultiValueConverter multiBooleanOrConverter)
        {
            var label = new Label
            {
                Margin = new Thickness(0, 6, 0, 8),
                FontSize = 20,
                HorizontalOptions = LayoutOptions.Center
            };
            label.SetBinding(TapGesture.CommandProperty, new Binding("FilterCommand"));
            label.SetBinding(Label.TextProperty, LocalizedText("STR_USE_FILTERS"));
            label.SetDynamicResource(Label.TextColorProperty, "Accent");
            label.SetBinding(VisualElement.IsVisibleProperty, new MultiBinding
            {
                Converter = multiBooleanOrConverter,
                Bindings =
                {
                    new Binding("TooManyResults", BindingMode.OneWay),
                    new Binding("NoCameraSelected", BindingMode.OneWay)
                }
            });
            return label;
        }

        /// <summary>
        /// The header of a day's group in the list and in the tiles.
        /// </summary>
        private sealed class GroupTemplateLoader
        {
            internal CameraEventsReportPage root;
            internal object[] parentValues;

            /// <summary>
            /// The DataTemplate calls this each time it needs a group header view, and each call
            /// returns new content from the page's CreateGroupHeaderTemplate.
            /// </summary>
            internal object LoadDataTemplate()
            {
                return root.CreateGroupHeaderTemplate().CreateContent();
            }
        }

        private sealed class FlowGroupHeaderTemplateLoader
        {
            internal CameraEventsReportPage root;
            internal object[] parentValues;

            /// <summary>
            /// Builds the same header as GroupTemplateLoader, for the tile list's group headers.
            /// </summary>
            internal object LoadDataTemplate()
            {
                return root.CreateGroupHeaderTemplate().CreateContent();
            }
        }

        /// <summary>
        /// One event of the list: a card with the event's icon, message, time and thumbnail;
        /// tapping it opens the video at the event.
        /// </summary>
        private sealed class ListItemTemplateLoader
        {
            internal CameraEventsReportPage root;
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                var cell = new ExtendedViewCell();
                // The cell's BindingContext is the event item, so the command is reached through
                // the page's own BindingContext, and the "." path passes the item itself as the
                // parameter.
                cell.SetBinding(ExtendedViewCell.CommandProperty, new Binding("BindingContext.GoToVideoCommand", source: root));
                cell.SetBinding(ExtendedViewCell.CommandParameterProperty, new Binding("."));
                cell.SetValue(ExtendedViewCell.SelectedBackgroundColorProperty, Color.Transparent);
                cell.SetValue(ExtendedViewCell.ShowSeparatorProperty, false);

                var card = new Card { Margin = new Thickness(0, 8), Padding = new Thickness(10, 0, 6, 0) };
                // If a converter key is missing from the page Resources, this lookup throws when
                // the template loads.
                card.SetBinding(Card.IconProperty, new Binding("EventType", converter: (IValueConverter)root.Resources["EventTypeToIconConverter"]));
                card.SetBinding(Card.MainTextProperty, new Binding("Message", converter: (IValueConverter)root.Resources["BookmarkMessageToDetailsConverter"]));
                card.SetBinding(Card.SecondaryTextProperty, new Binding(".", converter: (IValueConverter)root.Resources["BookmarkSecondaryTextConverter"]));
                card.SetBinding(Card.ThumbnailProperty, new Binding("Thumbnail"));
                cell.View = card;
                return cell;
            }
        }

        /// <summary>
        /// One event of the tiles: a tile with the event's icon, message, time and thumbnail.
        /// </summary>
        private sealed class FlowColumnTemplateLoader
        {
            internal CameraEventsReportPage root;
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                // Unlike the list card, the tile takes its icon as a string and its time straight
                // from TimestampString. Taps on a tile go to the FlowListView's
                // FlowItemTappedCommand, not to a cell command.
                var tile = new Tile { Padding = new Thickness(8) };
                tile.SetBinding(Tile.IconProperty, new Binding("EventType", BindingMode.OneWay, (IValueConverter)root.Resources["EventTypeToIconStringConverter"]));
                tile.SetBinding(Tile.InfoCommandProperty, new Binding("InfoCommand"));
                tile.SetBinding(Tile.MainTextProperty, new Binding("Message", converter: (IValueConverter)root.Resources["BookmarkMessageToDetailsConverter"]));
                tile.SetBinding(Tile.SecondaryTextProperty, new Binding("TimestampString"));
                tile.SetBinding(Tile.ThumbnailProperty, new Binding("Thumbnail"));
                return tile;
            }
        }

        /// <summary>
        /// Runs ResourceExtension directly, with no service provider, to turn a localization key
        /// into a binding. The page title, the toolbar item text and the filter prompt all use it.
        /// </summary>
        private static BindingBase LocalizedText(string key)
        {
            return ((IMarkupExtension<BindingBase>)new ResourceExtension { Source = key }).ProvideValue(null);
        }
    }
}
