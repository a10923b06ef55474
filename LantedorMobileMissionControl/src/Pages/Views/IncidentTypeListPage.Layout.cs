/*
 * Builds the incident type page in code: a title bar with a cancel action, a search view above a
 * breadcrumb that hides while searching, and a pull-to-refresh list choosing category or type
 * templates, with a result-count footer.
 */
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.MissionControl.Converters;
using Lantedor.Mobile.MissionControl.Data;
using Lantedor.Mobile.UI.Core.Behaviors;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.UI.Core.Converters;
using Lantedor.Mobile.UI.Core.Effects;
using Lantedor.Mobile.Windows.Controls.Controls;
using Lantedor.Mobile.Windows.Controls.Controls.Views;
using Lantedor.Mobile.Windows.Controls.Converters;
using Lantedor.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Lantedor.Mobile.MissionControl.Pages.ViewModels;

namespace Lantedor.Mobile.MissionControl.Pages.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IncidentTypeListPage : ExtendedContentPage
    {
        /// <summary>
        /// The same converter and template instances are both registered in Resources and used
        /// directly by the breadcrumb, footer and template selector bindings below.
        /// </summary>
        private void InitializeComponent()
        {
            ctl = this;

            SetValue(ViewModelHelper.AutowireViewModelProperty, (bool?)true);
            NavigationPage.SetHasBackButton(this, false);
            NavigationPage.SetHasNavigationBar(this, false);

            var resultsCountConverter = new ResultsCountConverter();
            var notConverter = new NotConverter();
            Resources.Add("ResultsCountConverter", resultsCountConverter);
            Resources.Add("NotConverter", notConverter);
            Resources.Add("IconToImageConverter", new IconToImageConverter());

            var pageContextProxy = new BindingProxy();
            pageContextProxy.SetBinding(BindingProxy.DataProperty, new Binding("BindingContext", source: this));
            Resources.Add("PageContextProxy", pageContextProxy);

            var categoryTemplate = CreateIncidentTypeItemTemplate();
            Resources.Add("CategoryTemplate", categoryTemplate);
            var typeTemplate = new DataTemplate(LoadDataTemplate);
            Resources.Add("TypeTemplate", typeTemplate);

            var root = new ExtendedStackLayout { Orientation = StackOrientation.Vertical };
            root.Effects.Add(new SafeAreaPaddingEffect());

            // Title bar
            var titleGrid = new ExtendedGrid
            {
                Padding = new Thickness(16d, 0d),
                HeightRequest = 70d
            };
            titleGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "NavigationBackgroundColor");
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.3, GridUnitType.Star) });
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.4, GridUnitType.Star) });
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.3, GridUnitType.Star) });

            var cancelLabel = new ExtendedLabel
            {
                FontSize = 16d,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            cancelLabel.SetBinding(TapGesture.CommandProperty, new Binding("CancelCommand"));
            cancelLabel.SetBinding(Label.TextProperty, ((IMarkupExtension<BindingBase>)new ResourceExtension { Source = "STR_CANCEL" }).ProvideValue(null));
            cancelLabel.SetDynamicResource(Label.TextColorProperty, "Accent");
            titleGrid.Children.Add(cancelLabel);

            var titleLabel = new ExtendedLabel
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(titleLabel, 1);
            titleLabel.SetBinding(Label.TextProperty, ((IMarkupExtension<BindingBase>)new ResourceExtension { Source = "STE_LABEL_TYPES" }).ProvideValue(null));
            titleLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundColor");
            titleGrid.Children.Add(titleLabel);

            root.Children.Add(titleGrid);

            // Search and breadcrumb
            var searchLayout = new ExtendedStackLayout();

            var searchView = new SearchView
            {
                HeightRequest = 85d,
                VerticalOptions = LayoutOptions.Start
            };
            searchView.SetBinding(SearchView.SearchCommandProperty, new Binding("SearchCommand"));
            searchView.SetBinding(SearchView.SearchStringProperty, new Binding("SearchText", BindingMode.TwoWay));
            searchLayout.Children.Add(searchView);

            var breadcrumb = new Breadcrumb
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            breadcrumb.SetValue(ShadowEffect.ColorProperty, Color.Black);
            breadcrumb.SetValue(ShadowEffect.DistanceXProperty, 0d);
            breadcrumb.SetValue(ShadowEffect.DistanceYProperty, 4d);
            breadcrumb.SetValue(ShadowEffect.HasShadowProperty, true);
            breadcrumb.SetValue(ShadowEffect.RadiusProperty, 4d);
            var breadcrumbBinding = new ViewModelBinding { PropertyName = "Breadcrumb" };
            breadcrumbBinding.BindingContext = this;
            breadcrumb.SetValue(ViewModelHelper.ViewModelBindingProperty, breadcrumbBinding);
            breadcrumb.SetDynamicResource(VisualElement.BackgroundColorProperty, "BackgroundColor");
            breadcrumb.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSearching", converter: notConverter));
            searchLayout.Children.Add(breadcrumb);

            root.Children.Add(searchLayout);

            // Incident type list
            var listView = new ExtendedListView
            {
                BackgroundColor = Color.Transparent,
                IsPullToRefreshEnabled = true,
                SelectionMode = ListViewSelectionMode.None
            };
            listView.SetBinding(ListView.IsRefreshingProperty, new Binding("IsBusy", BindingMode.OneWay));
            listView.SetBinding(ListView.ItemsSourceProperty, new Binding("VisibileItems"));
            listView.SetBinding(ListView.RefreshCommandProperty, new Binding("RefreshCommand"));
            listView.ItemTemplate = new IncidentTypeDataTemplateSelector
            {
                CategoryTemplate = categoryTemplate,
                TypeTemplate = typeTemplate
            };

            var footer = new ExtendedStackLayout
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            var resultCountLabel = new ExtendedLabel
            {
                Margin = new Thickness(0d, 12d, 0d, 12d),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                StyleId = "lblResultCountEntityBrowserCtl"
            };
            resultCountLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy", BindingMode.OneWay, notConverter));
            resultCountLabel.SetBinding(Label.TextProperty, new Binding("VisibileItems.Count", converter: resultsCountConverter));
            resultCountLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundColorSecondary");
            footer.Children.Add(resultCountLabel);
            listView.Footer = footer;

            root.Children.Add(listView);

            Content = root;
        }
    }
}
