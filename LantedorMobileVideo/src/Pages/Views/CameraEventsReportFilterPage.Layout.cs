/*
 * Builds the filter page's layout in code: a cancel/apply header, scrollable event, camera,
 * message and time filters, and a reset link, all bound to an autowired view model.
 */
using Lantedor.Enums;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.UI.Core.Behaviors;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.UI.Core.Converters;
using Lantedor.Mobile.UI.Core.Effects;
using Lantedor.Mobile.Video.Pages.ViewModels;
using Lantedor.Mobile.Windows.Controls;
using Lantedor.Mobile.Windows.Controls.Controls;
using Lantedor.Mobile.Windows.Controls.Controls.Views;
using Lantedor.Mobile.Windows.Controls.Converters;
using Lantedor.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Video.Pages.Views
{
    [XamlFilePath("Pages/CameraEventsReportFilterPage.xaml")]
    public sealed partial class CameraEventsReportFilterPage : ModalContentPage
    {
        /// <summary>
        /// Resources is filled first because the apply label reads its converter from it by key.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary
            {
                { "NotConverter", new NotConverter() },
                { "CamerasCountToEnabledConverter", new CountToBooleanConverter() },
                { "TimeRangeConverter", new TimeRangeToStringConverter() }
            };

            SetBinding(TitleProperty, Localized("STR_FILTERS"));
            SetValue(ViewModelHelper.AutowireViewModelProperty, (bool?)true);
            SetDynamicResource(BackgroundColorProperty, "BackgroundColor");
            NavigationPage.SetHasBackButton(this, false);
            NavigationPage.SetHasNavigationBar(this, false);

            var layoutGrid = new ExtendedGrid { RowSpacing = 0 };
            layoutGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            layoutGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            var filterRow = new RowDefinition();
            ((IDynamicResourceHandler)filterRow).SetDynamicResource(RowDefinition.HeightProperty, "FilterRowHeight");
            layoutGrid.RowDefinitions.Add(filterRow);
            layoutGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            layoutGrid.Effects.Add(new SafeAreaPaddingEffect());

            var headerGrid = new ExtendedGrid { Padding = new Thickness(16, 0), HeightRequest = 50 };
            headerGrid.SetDynamicResource(BackgroundColorProperty, "NavigationBackgroundColor");
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.3, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.4, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.3, GridUnitType.Star) });

            var cancelLabel = new Label
            {
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            cancelLabel.SetBinding(TapGesture.CommandProperty, "CancelCommand");
            cancelLabel.SetBinding(Label.TextProperty, Localized("STR_CANCEL"));
            cancelLabel.SetDynamicResource(Label.TextColorProperty, "Accent");
            headerGrid.Children.Add(cancelLabel);

            var titleLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(titleLabel, 1);
            titleLabel.SetBinding(Label.TextProperty, Localized("STR_FILTERS"));
            titleLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundColor");
            headerGrid.Children.Add(titleLabel);

            var applyLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                StyleId = "btnApplyBookmarkFilter"
            };
            Grid.SetColumn(applyLabel, 2);
            applyLabel.SetBinding(TapGesture.CommandProperty, "DoneCommand");
            applyLabel.SetBinding(IsEnabledProperty, new Binding("SelectedCameras.Count", converter: (IValueConverter)Resources["CamerasCountToEnabledConverter"]));
            applyLabel.SetBinding(Label.TextProperty, Localized("STR_APPLY"));
            applyLabel.SetDynamicResource(Label.TextColorProperty, "Accent");
            var disabledTrigger = new Trigger(typeof(Label)) { Property = IsEnabledProperty, Value = false };
            disabledTrigger.Setters.Add(new Setter { Property = OpacityProperty, Value = 0.25 });
            applyLabel.Triggers.Add(disabledTrigger);
            headerGrid.Children.Add(applyLabel);

            layoutGrid.Children.Add(headerGrid);

            var scrollView = new ExtendedScrollView { Margin = new Thickness(0, 15, 0, 0) };
            Grid.SetRow(scrollView, 1);

            var filtersLayout = new ExtendedStackLayout
            {
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Start
            };

            var eventsRow = new NavigationRowControl();
            eventsRow.SetBinding(NavigationRowControl.TitleProperty, Localized("STR_EVENTS"));
            eventsRow.SetBinding(NavigationRowControl.CommandProperty, "SelectEventsCommand");
            eventsRow.SetDynamicResource(HeightRequestProperty, "FilterRowHeight");
            eventsRow.SetBinding(NavigationRowControl.SubtitleProperty, "SelectedEventsText");
            filtersLayout.Children.Add(eventsRow);

            var camerasGrid = new ExtendedGrid
            {
                Margin = new Thickness(16, 0),
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.Fill
            };
            camerasGrid.SetValue(TapGesture.AnimatedProperty, false);
            camerasGrid.SetBinding(TapGesture.CommandProperty, "SelectCamerasCommand");
            camerasGrid.SetDynamicResource(HeightRequestProperty, "FilterRowHeight");
            camerasGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            camerasGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var camerasLabel = new Label
            {
                StyleId = "lblSelectCamerasBookmarkFilter",
                VerticalOptions = LayoutOptions.Center
            };
            camerasLabel.SetBinding(Label.TextProperty, Localized("STR_CAMERAS"));
            camerasLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundColor");
            camerasGrid.Children.Add(camerasLabel);

            var selectedCamerasLayout = new ExtendedStackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetColumn(selectedCamerasLayout, 1);

            var selectedCamerasLabel = new Label { VerticalOptions = LayoutOptions.Center };
            selectedCamerasLabel.SetBinding(Label.TextProperty, "SelectedCamerasText");
            selectedCamerasLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundColorSecondary");
            var noCamerasTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("SelectedCameras.Count"),
                Value = "0"
            };
            noCamerasTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("ErrorColor") });
            selectedCamerasLabel.Triggers.Add(noCamerasTrigger);
            selectedCamerasLayout.Children.Add(selectedCamerasLabel);

            var chevronSource = new FontImageSource
            {
                FontFamily = "GenFont",
                Glyph = (string)((IMarkupExtension)new IconExtension { Source = Icons.ChevronRight }).ProvideValue(null),
                Size = 16
            };
            ((IDynamicResourceHandler)chevronSource).SetDynamicResource(FontImageSource.ColorProperty, "ForegroundColorSecondary");
            var chevronImage = new Image
            {
                Margin = new Thickness(4, 0, 0, 0),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Source = chevronSource
            };
            selectedCamerasLayout.Children.Add(chevronImage);

            camerasGrid.Children.Add(selectedCamerasLayout);
            filtersLayout.Children.Add(camerasGrid);

            var messageGrid = new ExtendedGrid { Margin = new Thickness(16, 0) };
            messageGrid.SetDynamicResource(HeightRequestProperty, "FilterRowHeight");
            messageGrid.SetBinding(IsVisibleProperty, "CanEnterMessage");
            messageGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            messageGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var messageLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                StyleId = "lblMessageFilterPage",
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(messageLabel, 0);
            messageLabel.SetBinding(Label.TextProperty, Localized("STR_MESSAGE"));
            messageLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundColor");
            messageGrid.Children.Add(messageLabel);

            var messageEntry = new LineEntry
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                Keyboard = Keyboard.Text,
                StyleId = "entryMessageFilterPage",
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(messageEntry, 1);
            messageEntry.SetValue(LineEntry.BorderColorProperty, Color.Transparent);
            messageEntry.SetBinding(Entry.TextProperty, "Message");
            messageEntry.SetDynamicResource(Entry.TextColorProperty, "ForegroundColor");
            messageGrid.Children.Add(messageEntry);

            filtersLayout.Children.Add(messageGrid);

            var timeFilterSelection = new TimeFilterSelection();
            var timeFilterBinding = new ViewModelBinding { PropertyName = "TimeFilterSelection" };
            timeFilterBinding.BindingContext = this;
            timeFilterSelection.SetValue(ViewModelHelper.ViewModelBindingProperty, timeFilterBinding);
            filtersLayout.Children.Add(timeFilterSelection);

            scrollView.Content = filtersLayout;
            layoutGrid.Children.Add(scrollView);

            var resetLabel = new ExtendedLabel
            {
                Margin = new Thickness(16, 0, 0, 0),
                FontSize = 16,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(resetLabel, 2);
            resetLabel.SetBinding(TapGesture.CommandProperty, "ResetDefaultCommand");
            resetLabel.SetBinding(Label.TextProperty, Localized("STR_RESET_TO_DEFAULT"));
            resetLabel.SetDynamicResource(Label.TextColorProperty, "Accent");
            layoutGrid.Children.Add(resetLabel);

            Content = layoutGrid;
        }

        /// <summary>
        /// Turns a localization key into a binding by calling ResourceExtension with a null service
        /// provider.
        /// </summary>
        private static BindingBase Localized(string key)
        {
            return ((IMarkupExtension<BindingBase>)new ResourceExtension { Source = key }).ProvideValue(null);
        }
    }
}
