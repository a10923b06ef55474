/*
 * Builds the door widget's visual tree in code as the InitializeComponent half of the partial
 * DoorWidget class, filling the header, quick-task and details slots that the Widget base class
 * exposes as bindable properties. InitializeComponent creates the converters once, registers them
 * as resources, passes the same instances into the static builder methods, and then assigns each
 * builder's result to its slot. Every builder binds only by property name, so all bindings resolve
 * against whatever binding context the widget receives, presumably the door widget view model.
 * Localized text and icon glyphs are fetched through two small helpers that evaluate markup
 * extensions directly.
 */
using Lantedor.Enums;
using Lantedor.Mobile.AccessControl.Components.Widgets.ViewModels;
using Lantedor.Mobile.AccessControl.Converters;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.UI.Core.Behaviors;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.UI.Core.Converters;
using Lantedor.Mobile.Windows.Controls;
using Lantedor.Mobile.Windows.Controls.Widgets.Views;
using Lantedor.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.AccessControl.Components.Widgets.Views
{
    public partial class DoorWidget : Widget
    {
        /// <summary>
        /// Sets widget-level state first (resources, header icon, default heights and triggers),
        /// then builds and assigns the three content regions; the converter instances are handed
        /// straight to the builders instead of being looked up by key.
        /// </summary>
        private void InitializeComponent()
        {
            var eventColorConverter = new EventToColorConverter();
            var eventShortDescriptionConverter = new EventToShortDescriptionConverter();
            var invertedIsNullToBooleanConverter = new IsNullToBooleanConverter { IsInverted = true };
            var eventImageConverter = new EventToImageConverter();
            var multiBooleanOrConverter = new MultiBooleanOrConverter();
            var notConverter = new NotConverter();

            var resources = new ResourceDictionary();
            resources.Add("EventColorConverter", eventColorConverter);
            resources.Add("EventShortDescriptionConverter", eventShortDescriptionConverter);
            resources.Add("InvertedIsNullToBooleanConverter", invertedIsNullToBooleanConverter);
            resources.Add("EventImageConverter", eventImageConverter);
            resources.Add("MultiBooleanOrConverter", multiBooleanOrConverter);
            resources.Add("NotConverter", notConverter);
            Resources = resources;

            SetValue(HeaderIconProperty, Icons.Door);
            SetValue(QuickTaskHeightProperty, 203d);
            SetValue(DetailsContentMarginProperty, new Thickness(0, -16, 0, 0));

            var noEventTrigger = new DataTrigger(typeof(Widget))
            {
                Binding = new Binding("LastEvent"),
                Value = null
            };
            noEventTrigger.Setters.Add(new Setter { Property = QuickTaskHeightProperty, Value = 147d });
            Triggers.Add(noEventTrigger);

            var quickTaskVisibleBinding = new MultiBinding { Converter = multiBooleanOrConverter };
            quickTaskVisibleBinding.Bindings.Add(new Binding("LastEvent", converter: invertedIsNullToBooleanConverter));
            quickTaskVisibleBinding.Bindings.Add(new Binding("CanUnlock"));
            SetBinding(IsQuickTaskContainerVisibleProperty, quickTaskVisibleBinding);

            SetValue(AdditionalHeaderContentProperty, CreateHeaderContent());
            SetValue(QuickTaskContentProperty, CreateQuickTaskContent(invertedIsNullToBooleanConverter, eventColorConverter, eventShortDescriptionConverter, eventImageConverter));
            SetValue(DetailsContentProperty, CreateDetailsContent(notConverter));
        }

        /// <summary>
        /// Returns a horizontal row with the lock status, an "overridden" marker, a thin divider
        /// and the open status, each with a 4-unit gap.
        /// </summary>
        private static View CreateHeaderContent()
        {
            var header = new ExtendedStackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 4
            };

            var lockStatusLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 12,
                StyleId = "lblLockStatusDoorThumbnail",
                VerticalOptions = LayoutOptions.Center
            };
            // Both the text and its color come from the view model, so the status color changes
            // whenever the lock state changes.
            lockStatusLabel.SetBinding(Label.TextProperty, "LockStatus");
            lockStatusLabel.SetBinding(Label.TextColorProperty, "LockStatusColor");
            header.Children.Add(lockStatusLabel);

            var overriddenLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 12,
                StyleId = "lblLockStatusDoorThumbnail",
                VerticalOptions = LayoutOptions.Center
            };
            // Shown only while IsScheduleOverriden is true, spelled as the view model property is
            // named, and it reuses the lock status color so the marker matches the status beside
            // it.
            overriddenLabel.SetBinding(IsVisibleProperty, "IsScheduleOverriden");
            // The text is bound through GetResource rather than set once, so it arrives through a
            // binding instead of a fixed string.
            overriddenLabel.SetBinding(Label.TextProperty, GetResource("STE_LABEL_DOOR_OVERRIDDEN"));
            overriddenLabel.SetBinding(Label.TextColorProperty, "LockStatusColor");
            header.Children.Add(overriddenLabel);

            var divider = new BoxView
            {
                HeightRequest = 15,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 0.5
            };
            // A 0.5-wide, 15-high box acts as a vertical rule, and its color follows the dynamic
            // theme resource.
            divider.SetDynamicResource(BoxView.ColorProperty, "ContrastColor30");
            header.Children.Add(divider);

            var openStatusLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 12,
                StyleId = "lblOpenStatusDoorThumbnail",
                VerticalOptions = LayoutOptions.Center
            };
            openStatusLabel.SetBinding(Label.TextProperty, "OpenStatus");
            openStatusLabel.SetDynamicResource(Label.TextColorProperty, "ContrastColor30");
            header.Children.Add(openStatusLabel);

            return header;
        }

        /// <summary>
        /// Returns a two-row grid: row 0 holds the last-event summary and row 1 holds the unlock
        /// button. Either row can be hidden by its own IsVisible binding while the widget-level
        /// trigger adjusts the total height.
        /// </summary>
        private static View CreateQuickTaskContent(IValueConverter invertedIsNullToBooleanConverter, IValueConverter eventColorConverter, IValueConverter eventShortDescriptionConverter, IValueConverter eventImageConverter)
        {
            var quickTask = new ExtendedGrid { VerticalOptions = LayoutOptions.Start };
            quickTask.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            quickTask.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var lastEventGrid = new ExtendedGrid { Margin = new Thickness(0, 6) };
            // The whole event row is hidden when LastEvent is null, which matches the 147 height
            // set by the widget trigger.
            lastEventGrid.SetBinding(IsVisibleProperty, new Binding("LastEvent", converter: invertedIsNullToBooleanConverter));
            lastEventGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            lastEventGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            lastEventGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            lastEventGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // The 4-wide color bar in column 0 takes its color from the last event through the
            // event color converter.
            var eventColorBar = new BoxView
            {
                HeightRequest = 30,
                WidthRequest = 4
            };
            Grid.SetRowSpan(eventColorBar, 2);
            eventColorBar.SetBinding(BoxView.ColorProperty, new Binding("LastEvent", converter: eventColorConverter));
            lastEventGrid.Children.Add(eventColorBar);

            var latestEventLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start
            };
            // Column 1 is the star-width column, so the two text lines take all space between the
            // fixed-width color bar and the image.
            Grid.SetRow(latestEventLabel, 0);
            Grid.SetColumn(latestEventLabel, 1);
            latestEventLabel.SetBinding(Label.TextProperty, GetResource("STR_LABEL_LATEST_EVENT"));
            latestEventLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundColor");
            lastEventGrid.Children.Add(latestEventLabel);

            // The second text line converts the event itself into a short description.
            var eventDescriptionLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(eventDescriptionLabel, 1);
            Grid.SetColumn(eventDescriptionLabel, 1);
            eventDescriptionLabel.SetBinding(Label.TextProperty, new Binding("LastEvent", converter: eventShortDescriptionConverter));
            eventDescriptionLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundDisabledColor");
            lastEventGrid.Children.Add(eventDescriptionLabel);

            // The 30 by 30 image in the auto-width third column shows an image chosen from the
            // event by the event image converter.
            var eventImage = new Image
            {
                HeightRequest = 30,
                WidthRequest = 30
            };
            Grid.SetRowSpan(eventImage, 2);
            Grid.SetColumn(eventImage, 2);
            eventImage.SetBinding(Image.SourceProperty, new Binding("LastEvent", converter: eventImageConverter));
            lastEventGrid.Children.Add(eventImage);

            quickTask.Children.Add(lastEventGrid);

            // The button sits in row 1 with a 6-unit bottom margin, a transparent fill and a
            // border taken from the accent theme color.
            var unlockButton = new IconLabelButton
            {
                Margin = new Thickness(0, 0, 0, 6),
                HeightRequest = 40,
                StyleId = "btnUnlockDoorThumbnail"
            };
            Grid.SetRow(unlockButton, 1);
            unlockButton.SetValue(IconLabelButton.BgColorProperty, Color.Transparent);
            unlockButton.SetDynamicResource(IconLabelButton.BorderColorProperty, "Accent");
            unlockButton.SetBinding(IconLabelButton.CommandProperty, "UnlockCommand");
            unlockButton.Icon = GetIcon(Icons.Unlock);
            // Visibility follows CanUnlock while enabling follows IsLocked, so a user who may
            // unlock sees the button even when the door is already unlocked, but cannot press it.
            unlockButton.SetBinding(IsEnabledProperty, "IsLocked");
            unlockButton.SetBinding(IsVisibleProperty, "CanUnlock");
            unlockButton.SetBinding(IconLabelButton.TextProperty, GetResource("Str_Unlock"));

            // When IsLocked matches "False", the border switches from the accent color to the
            // disabled foreground color, so the button looks inactive as well as being disabled.
            var unlockedTrigger = new DataTrigger(typeof(IconLabelButton))
            {
                Binding = new Binding("IsLocked"),
                Value = "False"
            };
            unlockedTrigger.Setters.Add(new Setter
            {
                Property = IconLabelButton.BorderColorProperty,
                Value = new DynamicResource("ForegroundDisabledColor")
            });
            unlockButton.Triggers.Add(unlockedTrigger);

            quickTask.Children.Add(unlockButton);

            return quickTask;
        }

        /// <summary>
        /// Returns the drawer content with a maintenance-mode switch, a separator and a tappable
        /// "override unlock schedule" row, all shown only when CanOverrideUnlockSchedule is true.
        /// </summary>
        private static View CreateDetailsContent(IValueConverter notConverter)
        {
            var details = new ExtendedStackLayout
            {
                BackgroundColor = Color.Transparent,
                HeightRequest = 90,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start,
                Visual = VisualMarker.Material
            };
            details.SetBinding(IsVisibleProperty, "CanOverrideUnlockSchedule");

            // Beside hiding the layout, this trigger sets HeightRequest from 90 to 0 when
            // CanOverrideUnlockSchedule matches "false", so the hidden drawer requests no height.
            var hiddenTrigger = new DataTrigger(typeof(ExtendedStackLayout))
            {
                Binding = new Binding("CanOverrideUnlockSchedule"),
                Value = "false"
            };
            hiddenTrigger.Setters.Add(new Setter { Property = HeightRequestProperty, Value = 0d });
            details.Triggers.Add(hiddenTrigger);

            // The maintenance row has 17 units of horizontal padding that line up with the
            // override row below it, and it is shown only when CanMaintenanceMode is true.
            var maintenanceGrid = new ExtendedGrid { Padding = new Thickness(17, 0) };
            maintenanceGrid.SetBinding(IsVisibleProperty, "CanMaintenanceMode");
            maintenanceGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            maintenanceGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var maintenanceLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            maintenanceLabel.SetBinding(Label.TextProperty, GetResource("STR_LABEL_SET_MAINTENANCE_MODE"));
            maintenanceLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundColor");
            maintenanceGrid.Children.Add(maintenanceLabel);

            var maintenanceSwitch = new Switch
            {
                HorizontalOptions = LayoutOptions.End,
                StyleId = "swMaintenanceModeDoorDrawer",
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(maintenanceSwitch, 1);
            // The two-way binding writes the switch state back to IsMaintenanceRequested, and the
            // behavior below also invokes a command on the same toggle.
            maintenanceSwitch.SetBinding(Switch.IsToggledProperty, new Binding("IsMaintenanceRequested", BindingMode.TwoWay));

            // Turns the switch's Toggled event into a call to MaintenanceModeCommand with the
            // string "Switch" as its parameter.
            var toggledBehavior = new EventToCommandBehavior();
            toggledBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "MaintenanceModeCommand");
            toggledBehavior.SetValue(EventToCommandBehavior.CommandParameterProperty, "Switch");
            toggledBehavior.SetValue(EventToCommandBehavior.EventNameProperty, "Toggled");
            maintenanceSwitch.Behaviors.Add(toggledBehavior);
            maintenanceGrid.Children.Add(maintenanceSwitch);

            details.Children.Add(maintenanceGrid);

            // The separator style is read by indexer from the application-wide resources, so a
            // "Separator" style must exist there when this code runs.
            var separator = new BoxView { Style = (Style)Application.Current.Resources["Separator"] };
            details.Children.Add(separator);

            // A tap anywhere on this row runs OverrideUnlockScheduleCommand, and the row's
            // IsEnabled follows CanModifyUnlockSchedule.
            var overrideGrid = new ExtendedGrid { Padding = new Thickness(17, 0) };
            overrideGrid.SetBinding(TapGesture.CommandProperty, "OverrideUnlockScheduleCommand");
            overrideGrid.SetBinding(IsEnabledProperty, "CanModifyUnlockSchedule");

            // The paired triggers set opacity to 1 when CanModifyUnlockSchedule matches "True" and
            // to 0.3 when it matches "False", giving the disabled row a dimmed look.
            var enabledTrigger = new DataTrigger(typeof(Grid))
            {
                Binding = new Binding("CanModifyUnlockSchedule"),
                Value = "True"
            };
            enabledTrigger.Setters.Add(new Setter { Property = OpacityProperty, Value = 1d });
            overrideGrid.Triggers.Add(enabledTrigger);

            var disabledTrigger = new DataTrigger(typeof(Grid))
            {
                Binding = new Binding("CanModifyUnlockSchedule"),
                Value = "False"
            };
            disabledTrigger.Setters.Add(new Setter { Property = OpacityProperty, Value = 0.3 });
            overrideGrid.Triggers.Add(disabledTrigger);

            overrideGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            overrideGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var overrideTexts = new ExtendedStackLayout { VerticalOptions = LayoutOptions.CenterAndExpand };

            var overrideLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                StyleId = "lblOverrideUnlockScheduleDoorDrawer",
                VerticalOptions = LayoutOptions.Center
            };
            overrideLabel.SetBinding(Label.TextProperty, GetResource("STR_LABEL_OVERRIDE_UNLOCK_SCHEDULE"));
            overrideLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundColor");
            overrideTexts.Children.Add(overrideLabel);

            var unlockedIndefinitelyLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start
            };
            // The "unlocked indefinitely" note is shown exactly when schedule changes are not
            // allowed, because NotConverter inverts CanModifyUnlockSchedule. It appears together
            // with the 0.3 opacity.
            unlockedIndefinitelyLabel.SetBinding(IsVisibleProperty, new Binding("CanModifyUnlockSchedule", converter: notConverter));
            unlockedIndefinitelyLabel.SetBinding(Label.TextProperty, GetResource("STR_UNLOCKED_INDEFINITELY"));
            unlockedIndefinitelyLabel.SetDynamicResource(Label.TextColorProperty, "SuccessColor");
            overrideTexts.Children.Add(unlockedIndefinitelyLabel);

            overrideGrid.Children.Add(overrideTexts);

            // The chevron is drawn as a 22-size font glyph whose color follows the dynamic
            // foreground color resource.
            var arrowSource = new FontImageSource
            {
                FontFamily = "GenFont",
                Glyph = GetIcon(Icons.ChevronRight),
                Size = 22
            };
            arrowSource.SetDynamicResource(FontImageSource.ColorProperty, "ForegroundColor");

            var arrowImage = new Image
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Source = arrowSource
            };
            Grid.SetColumn(arrowImage, 1);
            overrideGrid.Children.Add(arrowImage);

            details.Children.Add(overrideGrid);

            return details;
        }

        /// <summary>
        /// Evaluates the resource markup extension in code with no service provider and returns the
        /// binding it yields for the given key, which callers apply to Text properties.
        /// </summary>
        private static BindingBase GetResource(string key)
        {
            return ((IMarkupExtension<BindingBase>)new ResourceExtension { Source = key }).ProvideValue(null);
        }

        /// <summary>
        /// Evaluates the icon markup extension in code and casts its result to the glyph string
        /// used as an icon or font glyph.
        /// </summary>
        private static string GetIcon(Icons icon)
        {
            return (string)((IMarkupExtension)new IconExtension { Source = icon }).ProvideValue(null);
        }
    }
}
