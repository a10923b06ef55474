/*
 * Builds the incident screen in code: a header with menu and trigger buttons over a drawer holding
 * a license notice and a pull-to-refresh incident list, with each value bound by property name to
 * the autowired view model.
 */
using Lantedor.Enums;
using Lantedor.Resources;
using Lantedor.Mobile.MissionControl.Controls;
using Lantedor.Mobile.MissionControl.Pages.ViewModels;
using Lantedor.Mobile.Windows.Controls;
using Lantedor.Mobile.Windows.Controls.Converters;
using Lantedor.Mobile.Windows.Controls.Data;
using Lantedor.Mobile.Windows.Controls.Widgets.Views;
using Lantedor.Mobile.Core.Mvvm;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.UI.Core.Converters;
using Lantedor.Mobile.UI.Core.Effects;

namespace Lantedor.Mobile.MissionControl.Pages.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IncidentPage : ExtendedContentPage
    {
        /// <summary>
        /// Converters are added to Resources first because the list and footer bindings later read
        /// them back by key.
        /// </summary>
        private void InitializeComponent()
        {
            ctl = this;

            SetValue(ViewModelHelper.AutowireViewModelProperty, true);
            SetBinding(IsBusyProperty, new Binding("IsBusy"));
            NavigationPage.SetHasNavigationBar(this, false);

            Resources.Add("SmartTimeConverter", new SmartTimeToStringConverter());
            Resources.Add("EntityToIconConverter", new EntityToIconConverter());
            Resources.Add("EntityToNameConverter", new EntityToNameConverter { DefaultValue = "STR_NONE" });
            Resources.Add("EntityToColorConverter", new EntityToColorConverter());
            Resources.Add("NotConverter", new NotConverter());
            Resources.Add("IsStringNotEmptyToBooleanConverter", new IsStringNotEmptyToBooleanConverter());
            Resources.Add("StringLengthGreaterThanConverter", new StringLengthGreaterThanConverter());
            Resources.Add("ItemTappedEventArgsConverter", new ItemTappedEventArgsConverter());
            Resources.Add("InvertedCountToBooleanConverter", new CountToBooleanConverter { IsInverted = true });

            var rootLayout = new ExtendedStackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            rootLayout.Effects.Add(new SafeAreaPaddingEffect());

            // Header bar
            var header = new ExtendedGrid
            {
                Padding = new Thickness(4, 0),
                HeightRequest = 60,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            header.SetDynamicResource(BackgroundColorProperty, "NavigationBackgroundColor");
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(48) });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(48) });

            var menuButton = new Button
            {
                BackgroundColor = Color.Transparent,
                FontSize = 20,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Text = (string)((IMarkupExtension)new IconExtension { Source = Icons.Menu }).ProvideValue(null)
            };
            Grid.SetColumn(menuButton, 0);
            menuButton.SetBinding(Button.CommandProperty, new Binding("OpenSideMenuCommand"));
            menuButton.SetDynamicResource(Button.TextColorProperty, "Accent");
            header.Children.Add(menuButton);

            var titleLabel = new ExtendedLabel
            {
                FontSize = 20,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(titleLabel, 1);
            titleLabel.SetBinding(Label.TextProperty, ((IMarkupExtension<BindingBase>)new ResourceExtension { Source = "STE_LABEL_INCIDENTS" }).ProvideValue(null));
            titleLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundColor");
            header.Children.Add(titleLabel);

            var triggerButton = new Button
            {
                BackgroundColor = Color.Transparent,
                FontSize = 20,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Text = (string)((IMarkupExtension)new IconExtension { Source = Icons.Add }).ProvideValue(null)
            };
            Grid.SetColumn(triggerButton, 2);
            triggerButton.SetBinding(Button.CommandProperty, new Binding("TriggerIncidentCommand"));
            triggerButton.SetBinding(IsVisibleProperty, new Binding("CanTriggerIncident"));
            triggerButton.SetDynamicResource(Button.TextColorProperty, "Accent");
            header.Children.Add(triggerButton);

            rootLayout.Children.Add(header);

            // Drawer with the incident list
            _drawer = new Drawer
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            _drawer.SetValue(ViewModelHelper.ViewModelBindingProperty, new ViewModelBinding
            {
                PropertyName = "DrawerViewModel",
                BindingContext = this
            });

            var mainGrid = new ExtendedGrid
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            mainGrid.SetBinding(BindingContextProperty, new Binding("BindingContext", source: this));

            var licenseControl = new MCLicenseControl();
            licenseControl.SetBinding(IsVisibleProperty, new Binding("IsLicenseExceeded"));
            mainGrid.Children.Add(licenseControl);

            _listView = new ExtendedListView
            {
                BackgroundColor = Color.Transparent,
                IsPullToRefreshEnabled = true,
                RowHeight = 90,
                SelectionMode = ListViewSelectionMode.None,
                SeparatorVisibility = SeparatorVisibility.None
            };
            _listView.SetBinding(ListView.ItemsSourceProperty, new Binding("Incidents"));
            _listView.SetBinding(ListView.RefreshCommandProperty, new Binding("RefreshCommand"));
            _listView.SetBinding(ListView.IsRefreshingProperty, new Binding("IsBusy", BindingMode.OneWay));
            _listView.SetBinding(IsVisibleProperty, new Binding("IsLicenseExceeded", converter: (IValueConverter)Resources["NotConverter"]));

            var itemAppearingBehavior = new EventToCommandBehavior();
            itemAppearingBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("GetNextIncidentsCommand"));
            itemAppearingBehavior.SetValue(EventToCommandBehavior.EventNameProperty, "ItemAppearing");
            _listView.Behaviors.Add(itemAppearingBehavior);

            var itemTappedBehavior = new EventToCommandBehavior();
            itemTappedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("SelectCommand"));
            itemTappedBehavior.EventArgsConverter = (IValueConverter)Resources["ItemTappedEventArgsConverter"];
            itemTappedBehavior.SetValue(EventToCommandBehavior.EventNameProperty, "ItemTapped");
            _listView.Behaviors.Add(itemTappedBehavior);

            var itemTemplate = new DataTemplate();
            var itemTemplateLoader = new IncidentRowTemplateLoader();
            itemTemplateLoader.parentValues = new object[] { itemTemplate, _listView, mainGrid, _drawer, rootLayout, this };
            itemTemplateLoader.root = this;
            ((IDataTemplate)itemTemplate).LoadTemplate = itemTemplateLoader.LoadDataTemplate;
            _listView.ItemTemplate = itemTemplate;

            // Footer shown when there are no incidents
            var footer = new Grid
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            footer.SetBinding(IsVisibleProperty, new Binding("IsBusy", BindingMode.OneWay, (IValueConverter)Resources["NotConverter"]));

            var noResultsLabel = new ExtendedLabel
            {
                Margin = new Thickness(0, 12, 0, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            noResultsLabel.SetBinding(IsVisibleProperty, new Binding("IncidentsCount", converter: (IValueConverter)Resources["InvertedCountToBooleanConverter"]));
            noResultsLabel.SetBinding(Label.TextProperty, ((IMarkupExtension<BindingBase>)new ResourceExtension { Source = "STR_NORESULTS" }).ProvideValue(null));
            noResultsLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundColorSecondary");
            footer.Children.Add(noResultsLabel);

            _listView.Footer = footer;
            mainGrid.Children.Add(_listView);

            _drawer.SetValue(Drawer.MainContentProperty, mainGrid);
            rootLayout.Children.Add(_drawer);

            Content = rootLayout;
        }
    }
}
