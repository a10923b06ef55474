/*
 * Builds the general settings page in code: it registers converters, adds a Done toolbar item and
 * fills a table with general, features and help sections of navigation and switch cells. Titles
 * come from localized bindings, while commands, subtitles and toggles bind to view-model paths,
 * and rows for enforced settings are disabled through NotConverter.
 */
using Lantedor.Mobile.Application.Converters;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.UI.Core.Converters;
using Lantedor.Mobile.Windows.Controls.Cells;
using Lantedor.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Application.Pages.Settings.Views
{
    public partial class GeneralSettingsPage : ExtendedContentPage
    {
        private ExtendedTableView _settingsTable;
        private TableSection _GeneralSection;
        private NavigationCell _homePageCell;

        /// <summary>
        /// Sections fill before the root is assigned, and the table goes into the grid before the
        /// grid becomes the page content.
        /// </summary>
        private void InitializeComponent()
        {
            var enumToStringConverter = new EnumToStringConverter();
            var languageEnumToStringConverter = new LanguageEnumToStringConverter();
            var distanceUnitsConverter = new DistanceUnitsToStringConverter();
            var boolToOnOffString = new BoolToOnOffStringConverter();
            var notConverter = new NotConverter();

            this.Resources = new ResourceDictionary();
            this.Resources.Add("EnumToStringConverter", enumToStringConverter);
            this.Resources.Add("LanguageEnumToStringConverter", languageEnumToStringConverter);
            this.Resources.Add("DistanceUnitsConverter", distanceUnitsConverter);
            this.Resources.Add("BoolToOnOffString", boolToOnOffString);
            this.Resources.Add("NotConverter", notConverter);

            SetDynamicResource(VisualElement.BackgroundColorProperty, "BackgroundColor");
            SetValue(ViewModelHelper.AutowireViewModelProperty, true);
            SetBinding(Page.TitleProperty, new Binding("Title"));

            var doneItem = new ToolbarItem
            {
                Order = ToolbarItemOrder.Primary,
                Priority = 1,
                StyleId = "tbiDoneGeneralSettingsPage"
            };
            doneItem.SetBinding(MenuItem.TextProperty, Localized("STR_DONE"));
            doneItem.SetBinding(MenuItem.CommandProperty, new Binding("DoneCommand"));
            this.ToolbarItems.Add(doneItem);

            var grid = new ExtendedGrid
            {
                Margin = Device.RuntimePlatform == Device.iOS ? new Thickness(0, 20, 0, 0) : new Thickness(0)
            };

            _settingsTable = new ExtendedTableView
            {
                Intent = TableIntent.Settings,
                BackgroundColor = Color.Transparent,
                HasUnevenRows = false,
                Margin = new Thickness(0),
                StyleId = "_settingsTable"
            };

            _GeneralSection = new TableSection();
            _GeneralSection.SetBinding(TableSectionBase.TitleProperty, Localized("STR_GENERAL"));

            var languageCell = CreateNavigationCell("Str_Language", "SelectLanguageCommand");
            languageCell.SetBinding(NavigationCell.CanNavigateProperty, new Binding("CultureEnforced", converter: notConverter));
            languageCell.SetBinding(NavigationCell.SubtitleProperty, new Binding("Culture", converter: languageEnumToStringConverter));
            _GeneralSection.Add(languageCell);

            var distanceUnitCell = CreateNavigationCell("STR_DISTANCE_UNIT", "SelectDistanceUnitCommand");
            distanceUnitCell.SetBinding(NavigationCell.CanNavigateProperty, new Binding("IsDistanceUnitEnforced", converter: notConverter));
            distanceUnitCell.SetBinding(NavigationCell.SubtitleProperty, new Binding("DistanceUnit", converter: distanceUnitsConverter));
            _GeneralSection.Add(distanceUnitCell);

            _homePageCell = CreateNavigationCell("Str_DefaultPage", "SelectHomePageCommand");
            _homePageCell.StyleId = "_homePageCell";
            _homePageCell.SetBinding(NavigationCell.CanNavigateProperty, new Binding("IsHomePageEnforced", converter: notConverter));
            _homePageCell.SetBinding(NavigationCell.SubtitleProperty, new Binding("HomePage.Title"));
            _GeneralSection.Add(_homePageCell);

            var cellularSwitch = new Switch();
            cellularSwitch.SetBinding(Switch.IsToggledProperty, new Binding("IsCellularAllowed", BindingMode.TwoWay));
            cellularSwitch.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsCellularAllowedEnforced", converter: notConverter));
            _GeneralSection.Add(CreateSwitchCell("STR_VIDEO_OVER_CELLULAR", cellularSwitch));

            _GeneralSection.Add(CreateNavigationCell("STE_LABEL_SECURITY", "ShowSecuritySettingsCommand"));
            _GeneralSection.Add(CreateNavigationCell("Str_Advanced", "ShowAdvancedSettingsCommand"));

            var featuresSection = new TableSection();
            featuresSection.SetBinding(TableSectionBase.TitleProperty, Localized("STE_LABEL_FEATURES"));

            var trackingSwitch = new Switch { StyleId = "switchEnableTrackingGeneralSettingsPage" };
            trackingSwitch.SetBinding(Switch.IsToggledProperty, new Binding("TrackingEnabled", BindingMode.TwoWay));
            trackingSwitch.SetBinding(VisualElement.IsEnabledProperty, new Binding("TrackingEnforced", converter: notConverter));
            featuresSection.Add(CreateSwitchCell("STR_SHARE_LOCATION", trackingSwitch));

            var notificationsSwitch = new Switch { StyleId = "switchEnableNotificationsGeneralSettingsPage" };
            notificationsSwitch.SetBinding(Switch.IsToggledProperty, new Binding("NotificationsEnabled", BindingMode.TwoWay));
            featuresSection.Add(CreateSwitchCell("Str_Notifications", notificationsSwitch));
            featuresSection.Add(CreateNavigationCell("Str_Notifications", "ShowNotificationSettingsCommand"));

            var darkModeSwitch = new Switch { StyleId = "switchDarkModeGeneralSettingsPage" };
            darkModeSwitch.SetBinding(Switch.IsToggledProperty, new Binding("IsDarkMode", BindingMode.TwoWay));
            featuresSection.Add(CreateSwitchCell("STR_DARK_MODE", darkModeSwitch));

            var helpSection = new TableSection();
            helpSection.SetBinding(TableSectionBase.TitleProperty, Localized("STE_LABEL_HELP"));

            var improvementProgramCell = CreateNavigationCell("Str_GenImprovProgram", "ImprovementProgramCommand");
            improvementProgramCell.SetBinding(NavigationCell.SubtitleProperty, new Binding("IsLantedorImprovementProgram", converter: boolToOnOffString));
            helpSection.Add(improvementProgramCell);
            helpSection.Add(CreateNavigationCell("STE_LABEL_HELP", "HelpCommand"));
            helpSection.Add(CreateNavigationCell("STR_SUPPORT", "SupportCommand"));
            helpSection.Add(CreateNavigationCell("STR_SEND_FEEDBACK", "SendFeedbackCommand"));
            helpSection.Add(CreateNavigationCell("Str_About", "ShowAboutCommand"));

            var root = new TableRoot();
            root.Add(_GeneralSection);
            root.Add(featuresSection);
            root.Add(helpSection);
            _settingsTable.Root = root;

            grid.Children.Add(_settingsTable);
            Content = grid;
        }

        private static BindingBase Localized(string key)
        {
            // ProvideValue receives a null service provider, so this resource extension must work
            // without one.
            IMarkupExtension<BindingBase> resource = new ResourceExtension { Source = key };
            return resource.ProvideValue(null);
        }

        private static NavigationCell CreateNavigationCell(string titleKey, string commandPath)
        {
            var cell = new NavigationCell();
            cell.SetBinding(ExtendedViewCell.CommandProperty, new Binding(commandPath));
            cell.SetBinding(NavigationCell.TitleProperty, Localized(titleKey));
            return cell;
        }

        /// <summary>
        /// The caller binds the switch first, and this only lays it out, with EndAndExpand pushing
        /// it to the right edge past the label.
        /// </summary>
        private static ExtendedViewCell CreateSwitchCell(string labelKey, Switch toggle)
        {
            var label = new Label { VerticalOptions = LayoutOptions.Center };
            label.SetBinding(Label.TextProperty, Localized(labelKey));
            label.SetDynamicResource(Label.TextColorProperty, "ForegroundColor");

            toggle.HorizontalOptions = LayoutOptions.EndAndExpand;
            toggle.VerticalOptions = LayoutOptions.Center;

            var layout = new ExtendedStackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(15, 0)
            };
            layout.Children.Add(label);
            layout.Children.Add(toggle);

            return new ExtendedViewCell { View = layout };
        }
    }
}
