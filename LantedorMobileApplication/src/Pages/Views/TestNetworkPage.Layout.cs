/*
 * Builds the page's layout in code and binds it to an auto-wired view model. The header only gets
 * height when IsModalPage is true. While IsBusy is true, the directory and delay inputs are dimmed
 * and ignore touches, and only the stop button shows where the start button was. The log list
 * follows NetworkTestLogs and scrolls with it.
 */
using Lantedor.Enums;
using Lantedor.Mobile.Application.Pages.ViewModels;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.UI.Core.Behaviors;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.UI.Core.Converters;
using Lantedor.Mobile.UI.Core.Effects;
using Lantedor.Mobile.Windows.Controls;
using Lantedor.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Application.Pages.Views
{
    public partial class TestNetworkPage : Lantedor.Mobile.UI.Core.Components.ExtendedContentPage
    {
        /// <summary>
        /// The only control kept in a field; every other element lives only inside the tree.
        /// </summary>
        private LineEntry _directoryEntry;

        private void InitializeComponent()
        {
            var notConverter = new NotConverter();
            Resources = new ResourceDictionary { { "NotConverter", notConverter } };

            this.SetBinding(TitleProperty, "Title");
            SetValue(ViewModelHelper.AutowireViewModelProperty, (bool?)true);
            SetDynamicResource(BackgroundColorProperty, "BackgroundColor");

            var shareIcon = new FontImageSource
            {
                FontFamily = "GenFont",
                Glyph = GetIconGlyph(Icons.Share, true),
                Size = 24d,
                Color = Device.RuntimePlatform == Device.Android ? (Color)GetStaticResource("Accent") : default(Color)
            };
            var shareItem = new ExtendedToolbarItem();
            ((MenuItem)shareItem).IconImageSource = shareIcon;
            shareItem.SetBinding(MenuItem.CommandProperty, "ShareCommand");
            ToolbarItems.Add(shareItem);

            var rootGrid = new ExtendedGrid { RowSpacing = 0d };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            rootGrid.Effects.Add(new SafeAreaPaddingEffect());

            var headerGrid = new ExtendedGrid { Padding = new Thickness(16d, 0d), HeightRequest = 0d };
            Grid.SetRow(headerGrid, 0);
            headerGrid.SetDynamicResource(BackgroundColorProperty, "NavigationBackgroundColor");
            headerGrid.Triggers.Add(new DataTrigger(typeof(ExtendedGrid))
            {
                Binding = new Binding("IsModalPage"),
                Value = true,
                Setters = { new Setter { Property = HeightRequestProperty, Value = 50d } }
            });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3d, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var cancelLabel = new Label
            {
                FontSize = 16d,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            cancelLabel.SetBinding(TapGesture.CommandProperty, "OnCancelCommand");
            cancelLabel.SetBinding(Label.TextProperty, GetLocalizedText("STR_CANCEL"));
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
            titleLabel.SetBinding(Label.TextProperty, "Title");
            titleLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundColor");
            headerGrid.Children.Add(titleLabel);

            rootGrid.Children.Add(headerGrid);

            var contentGrid = new Grid
            {
                Margin = new Thickness(4d, 0d, 4d, 0d),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(contentGrid, 1);
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var directoryIcon = new FontImageSource
            {
                FontFamily = "GenFont",
                Glyph = GetIconGlyph(Icons.Server, false),
                Size = 24d
            };
            directoryIcon.SetDynamicResource(FontImageSource.ColorProperty, "ForegroundColor");
            var directoryImage = new Image
            {
                Margin = new Thickness(4d),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Source = directoryIcon
            };
            Grid.SetRow(directoryImage, 0);
            Grid.SetColumn(directoryImage, 0);
            directoryImage.Triggers.Add(new DataTrigger(typeof(Image))
            {
                Binding = new Binding("IsBusy"),
                Value = true,
                Setters = { new Setter { Property = OpacityProperty, Value = GetStaticResource("DisabledOpacity") } }
            });
            contentGrid.Children.Add(directoryImage);

            _directoryEntry = new LineEntry
            {
                Margin = new Thickness(0d),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Keyboard = Keyboard.Text,
                ReturnType = ReturnType.Done,
                StyleId = "tbDirectoryLoginPage",
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(_directoryEntry, 0);
            Grid.SetColumn(_directoryEntry, 1);
            _directoryEntry.SetBinding(Entry.PlaceholderProperty, GetLocalizedText("STR_DIRECTORY"));
            _directoryEntry.SetDynamicResource(Entry.PlaceholderColorProperty, "ForegroundDisabledColor");
            _directoryEntry.SetBinding(Entry.TextProperty, new Binding("Directory", BindingMode.TwoWay));
            _directoryEntry.SetDynamicResource(Entry.TextColorProperty, "ForegroundColor");
            var directoryValidationBehavior = new ChangeTextColorBehavior();
            directoryValidationBehavior.SetValue(BindingBehavior<VisualElement>.PropertyNameProperty, "IsDirectoryEntryValid");
            directoryValidationBehavior.SetValue(ChangeTextColorBehavior.TextColorProperty, Color.Red);
            directoryValidationBehavior.ConditionValue = false;
            _directoryEntry.Behaviors.Add(directoryValidationBehavior);
            _directoryEntry.Triggers.Add(new DataTrigger(typeof(LineEntry))
            {
                Binding = new Binding("IsBusy"),
                Value = true,
                Setters =
                {
                    new Setter { Property = InputTransparentProperty, Value = true },
                    new Setter { Property = OpacityProperty, Value = GetStaticResource("DisabledOpacity") }
                }
            });
            contentGrid.Children.Add(_directoryEntry);

            var delayLayout = new ExtendedStackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetRow(delayLayout, 1);
            Grid.SetColumnSpan(delayLayout, 2);
            delayLayout.Triggers.Add(new DataTrigger(typeof(ExtendedStackLayout))
            {
                Binding = new Binding("IsBusy"),
                Value = true,
                Setters =
                {
                    new Setter { Property = OpacityProperty, Value = GetStaticResource("DisabledOpacity") },
                    new Setter { Property = InputTransparentProperty, Value = true }
                }
            });

            var delayLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            delayLabel.SetBinding(Label.TextProperty, GetLocalizedText("STE_LABEL_DELAY_BETWEEN_TESTS"));
            delayLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundColor");
            delayLayout.Children.Add(delayLabel);

            var delayEntry = new GenEntry
            {
                Margin = new Thickness(0d),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Keyboard = Keyboard.Numeric,
                ReturnType = ReturnType.Done,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            delayEntry.SetDynamicResource(Entry.PlaceholderColorProperty, "ForegroundDisabledColor");
            delayEntry.SetBinding(Entry.TextProperty, new Binding("TimeBetweenTests", BindingMode.TwoWay));
            delayEntry.SetDynamicResource(Entry.TextColorProperty, "ForegroundColor");
            delayEntry.SetBinding(Entry.PlaceholderProperty, new MultiBinding
            {
                StringFormat = "{0}-{1}",
                Bindings =
                {
                    new Binding(".", source: TestNetworkPageViewModel.MinimumDelayBetweenTestsInMs),
                    new Binding(".", source: TestNetworkPageViewModel.MaximumDelayBetweenTestsInMs)
                }
            });
            var delayValidationBehavior = new ChangeTextColorBehavior();
            delayValidationBehavior.SetValue(BindingBehavior<VisualElement>.PropertyNameProperty, "IsTimeBetweenTestsValid");
            delayValidationBehavior.SetValue(ChangeTextColorBehavior.TextColorProperty, Color.Red);
            delayValidationBehavior.ConditionValue = false;
            delayEntry.Behaviors.Add(delayValidationBehavior);
            delayLayout.Children.Add(delayEntry);

            contentGrid.Children.Add(delayLayout);

            var logListView = new ExtendedListView
            {
                BackgroundColor = Color.Black,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None
            };
            Grid.SetRow(logListView, 2);
            Grid.SetColumnSpan(logListView, 2);
            logListView.SetBinding(ListView.ItemsSourceProperty, "NetworkTestLogs");
            var autoScrollBehavior = new AutoScrollBehavior();
            autoScrollBehavior.SetBinding(AutoScrollBehavior.ItemsSourceProperty, "NetworkTestLogs");
            logListView.Behaviors.Add(autoScrollBehavior);
            var logItemTemplateLoader = new LogItemTemplateLoader { root = this };
            var logItemTemplate = new DataTemplate(logItemTemplateLoader.LoadDataTemplate);
            logItemTemplateLoader.parentValues = new object[] { logItemTemplate, logListView, contentGrid, rootGrid, this };
            logListView.ItemTemplate = logItemTemplate;
            contentGrid.Children.Add(logListView);

            var startButton = new ExtendedButton
            {
                Margin = new Thickness(4d, 0d, 4d, 20d),
                BackgroundColor = Color.Transparent,
                BorderWidth = 1d,
                FontAttributes = FontAttributes.Bold,
                FontSize = 20d,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(startButton, 3);
            Grid.SetColumnSpan(startButton, 2);
            startButton.SetDynamicResource(Button.BorderColorProperty, "Accent");
            startButton.SetBinding(Button.CommandProperty, "StartTestCommand");
            startButton.SetBinding(IsVisibleProperty, new Binding("IsBusy", converter: notConverter));
            startButton.SetBinding(Button.TextProperty, GetLocalizedText("STE_ACTION_START_TESTS"));
            startButton.SetDynamicResource(Button.TextColorProperty, "Accent");
            startButton.Triggers.Add(new Trigger(typeof(ExtendedButton))
            {
                Property = IsEnabledProperty,
                Value = false,
                Setters = { new Setter { Property = OpacityProperty, Value = GetStaticResource("DisabledOpacity") } }
            });
            contentGrid.Children.Add(startButton);

            var stopButton = new ExtendedButton
            {
                Margin = new Thickness(4d, 0d, 4d, 20d),
                BackgroundColor = Color.Transparent,
                BorderWidth = 1d,
                FontAttributes = FontAttributes.Bold,
                FontSize = 20d,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(stopButton, 3);
            Grid.SetColumnSpan(stopButton, 2);
            stopButton.SetDynamicResource(Button.BorderColorProperty, "Accent");
            stopButton.SetBinding(Button.CommandProperty, "StopTestCommand");
            stopButton.SetBinding(IsVisibleProperty, "IsBusy");
            stopButton.SetBinding(Button.TextProperty, GetLocalizedText("STE_ACTION_STOP_TESTS"));
            stopButton.SetDynamicResource(Button.TextColorProperty, "Accent");
            stopButton.Triggers.Add(new Trigger(typeof(ExtendedButton))
            {
                Property = IsEnabledProperty,
                Value = false,
                Setters = { new Setter { Property = OpacityProperty, Value = GetStaticResource("DisabledOpacity") } }
            });
            contentGrid.Children.Add(stopButton);

            rootGrid.Children.Add(contentGrid);

            Content = rootGrid;
        }

        private static BindingBase GetLocalizedText(string key)
        {
            // Gives a binding to the localized text for the key, rather than a fixed string.
            return ((IMarkupExtension<BindingBase>)new ResourceExtension { Source = key }).ProvideValue(null);
        }

        private static string GetIconGlyph(Icons icon, bool toXamlUnicode)
        {
            var iconExtension = new IconExtension { Source = icon };
            if (toXamlUnicode)
            {
                iconExtension.ToXamlUnicode = true;
            }
            return (string)((IMarkupExtension)iconExtension).ProvideValue(null);
        }

        private static object GetStaticResource(string key)
        {
            // Reads the application-wide dictionary, so Application.Current must already be set.
            return Xamarin.Forms.Application.Current.Resources[key];
        }
    }
}
