using System.Collections.Generic;
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Windows.Controls;
using Lantedor.Mobile.Windows.Controls.Behaviors;
using Lantedor.Mobile.Windows.Controls.Controls;
using Lantedor.Enums;
using Lantedor.Mobile.AutoVu.Pages.ViewModels;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.UI.Core.Behaviors;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.UI.Core.Converters;
using Lantedor.Mobile.UI.Core.Effects;
using Lantedor.Mobile.Windows.Controls.EntityBrowser.Views;
using Lantedor.Resources;

namespace Lantedor.Mobile.AutoVu.Pages.Views {
    public partial class HitRulesFilterPage : ExtendedContentPage
    {
        private HitRulesFilterPage ctl;
        private SearchView _searchBar;
        private EntityBrowserCtl _entityBrowserCtl;
        private ExtendedListView TypesList;

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent() {
            var resources = new ResourceDictionary();
            resources.Add("StringLengthGreaterThanToFontSizeConverter", new StringLengthGreaterThanToFontSizeConverter());
            var navBarHeight = new OnPlatform<double>();
            navBarHeight.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = 54d });
            navBarHeight.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = 44d });
            resources.Add("NavBarHeight", navBarHeight);
            Resources = resources;
            SetBinding(Page.TitleProperty, new Binding("Title"));
            SetValue(ViewModelHelper.AutowireViewModelProperty, (bool?)true);

            var rootGrid = new ExtendedGrid { RowSpacing = 0 };
            rootGrid.Effects.Add(new SafeAreaPaddingEffect());
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var navigationBar = new ExtendedRelativeLayout {
                Margin = new Thickness(0),
                Padding = new Thickness(0)
            };
            navigationBar.SetDynamicResource(VisualElement.BackgroundColorProperty, "NavigationBackgroundColor");
            navigationBar.HeightRequest = (OnPlatform<double>)Resources["NavBarHeight"];

            var cancelLabel = new Label {
                Margin = new Thickness(16, 10, 0, 0),
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Start,
                StyleId = "btnCancelHitRulesFilterPage",
                VerticalOptions = LayoutOptions.Center
            };
            cancelLabel.SetBinding(TapGesture.CommandProperty, new Binding("CancelCommand"));
            cancelLabel.SetBinding(Label.TextProperty, ((IMarkupExtension<BindingBase>)new ResourceExtension { Source = "STR_CANCEL" }).ProvideValue(null));
            cancelLabel.SetDynamicResource(Label.TextColorProperty, "Accent");
            ((ICollection<View>)navigationBar.Children).Add(cancelLabel);

            var applyLabel = new Label {
                Margin = new Thickness(0, 10, 8, 0),
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                HorizontalOptions = LayoutOptions.End,
                StyleId = "btnApplyHitRulesFilterPage",
                VerticalOptions = LayoutOptions.Center
            };
            applyLabel.SetBinding(TapGesture.CommandProperty, new Binding("ApplyCommand"));
            applyLabel.SetValue(RelativeLayout.XConstraintProperty, Constraint.RelativeToParent(parent => parent.Width * 0.83));
            applyLabel.SetBinding(Label.TextProperty, ((IMarkupExtension<BindingBase>)new ResourceExtension { Source = "STR_APPLY" }).ProvideValue(null));
            applyLabel.SetDynamicResource(Label.TextColorProperty, "Accent");
            ((ICollection<View>)navigationBar.Children).Add(applyLabel);
            rootGrid.Children.Add(navigationBar);

            _searchBar = new SearchView();
            Grid.SetRow(_searchBar, 1);
            _searchBar.SetBinding(SearchView.SearchStringProperty, new Binding("SearchString", BindingMode.TwoWay));
            rootGrid.Children.Add(_searchBar);

            _entityBrowserCtl = new EntityBrowserCtl { VerticalOptions = LayoutOptions.FillAndExpand };
            Grid.SetRow(_entityBrowserCtl, 3);
            var entityBrowserBinding = new ViewModelBinding { PropertyName = "EntityBrowser" };
            entityBrowserBinding.BindingContext = this;
            _entityBrowserCtl.SetValue(ViewModelHelper.ViewModelBindingProperty, entityBrowserBinding);
            rootGrid.Children.Add(_entityBrowserCtl);

            var overlayFrame = new Frame {
                BackgroundColor = Color.Black,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsEnabled = true,
                Opacity = 0.5,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(overlayFrame, 3);
            overlayFrame.SetBinding(TapGesture.CommandProperty, new Binding("EditHitRulesTypesFiltersCommand"));
            overlayFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFiltersPaneVisible"));
            rootGrid.Children.Add(overlayFrame);

            var typesPane = new ExtendedGrid {
                Padding = new Thickness(0),
                HeightRequest = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsClippedToBounds = true,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(typesPane, 3);
            typesPane.SetDynamicResource(VisualElement.BackgroundColorProperty, "NavigationBackgroundColor");

            TypesList = new ExtendedListView {
                BackgroundColor = Color.Transparent,
                HeightRequest = 200,
                HorizontalOptions = LayoutOptions.Fill,
                RowHeight = 50,
                SelectionMode = ListViewSelectionMode.None,
                SeparatorVisibility = SeparatorVisibility.Default,
                VerticalOptions = LayoutOptions.Start
            };

            var heightAnimation = new HeightAnimationBehavior();
            heightAnimation.SetBinding(HeightAnimationBehavior.IsVisibleProperty, new Binding("IsFiltersPaneVisible"));
            heightAnimation.SetBinding(HeightAnimationBehavior.RequestedHeightProperty, new Binding("HeightRequest", source: TypesList));
            typesPane.Behaviors.Add(heightAnimation);

            TypesList.SetBinding(ListView.ItemsSourceProperty, new Binding("HitRuleTypes"));
            TypesList.SetDynamicResource(ListView.SeparatorColorProperty, "SeparatorColor");
            TypesList.Behaviors.Add(new ListViewAutoSizeBehavior());
            TypesList.ItemTemplate = CreateHitRuleTypeTemplate();
            typesPane.Children.Add(TypesList);
            rootGrid.Children.Add(typesPane);

            var filterHeader = new ExtendedGrid { Padding = new Thickness(0) };
            Grid.SetRow(filterHeader, 2);
            filterHeader.SetValue(ShadowEffect.ColorProperty, Color.Black);
            filterHeader.SetValue(ShadowEffect.DistanceXProperty, 0d);
            filterHeader.SetValue(ShadowEffect.DistanceYProperty, 4d);
            filterHeader.SetValue(ShadowEffect.HasShadowProperty, true);
            filterHeader.SetValue(ShadowEffect.RadiusProperty, 4d);
            filterHeader.SetDynamicResource(VisualElement.BackgroundColorProperty, "BackgroundColor");

            var filterSummary = new ExtendedGrid {
                Margin = new Thickness(16, 6),
                ColumnSpacing = 0,
                VerticalOptions = LayoutOptions.Center
            };
            filterSummary.SetValue(TapGesture.AnimatedProperty, false);
            filterSummary.SetBinding(TapGesture.CommandProperty, new Binding("EditHitRulesTypesFiltersCommand"));
            filterSummary.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            filterSummary.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var typesCaption = new Label { FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)) };
            typesCaption.SetBinding(Label.TextProperty, ((IMarkupExtension<BindingBase>)new ResourceExtension { Source = "STE_LABEL_HIT_RULES_TYPES" }).ProvideValue(null));
            typesCaption.SetDynamicResource(Label.TextColorProperty, "ForegroundColorSecondary");
            filterSummary.Children.Add(typesCaption);

            var selectedTypesRow = new ExtendedStackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetRow(selectedTypesRow, 1);

            var selectedTypesLabel = new Label { FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)) };
            selectedTypesLabel.SetBinding(Label.TextProperty, new Binding("SelectedHitTypes"));
            selectedTypesLabel.SetDynamicResource(Label.TextColorProperty, "ForegroundColor");
            selectedTypesRow.Children.Add(selectedTypesLabel);

            var expandIcon = new FontImageSource {
                FontFamily = "GenFont",
                Glyph = (string)((IMarkupExtension)new IconExtension { Source = Icons.ChevronDown }).ProvideValue(null),
                Size = 12
            };
            ((IDynamicResourceHandler)expandIcon).SetDynamicResource(FontImageSource.ColorProperty, "ForegroundColor");
            var expandImage = new Image { Source = expandIcon };

            var collapseIcon = new FontImageSource {
                FontFamily = "GenFont",
                Glyph = (string)((IMarkupExtension)new IconExtension { Source = Icons.ChevronUp }).ProvideValue(null)
            };
            ((IDynamicResourceHandler)collapseIcon).SetDynamicResource(FontImageSource.ColorProperty, "ForegroundColor");
            var paneVisibleTrigger = new DataTrigger(typeof(Image)) {
                Binding = new Binding("IsFiltersPaneVisible"),
                Value = "True"
            };
            paneVisibleTrigger.Setters.Add(new Setter { Property = Image.SourceProperty, Value = collapseIcon });
            expandImage.Triggers.Add(paneVisibleTrigger);
            selectedTypesRow.Children.Add(expandImage);

            filterSummary.Children.Add(selectedTypesRow);
            filterHeader.Children.Add(filterSummary);
            rootGrid.Children.Add(filterHeader);

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("ctl", this);
            if (StyleId == null) StyleId = "ctl";
            nameScope.RegisterName("_searchBar", _searchBar);
            if (_searchBar.StyleId == null) _searchBar.StyleId = "_searchBar";
            nameScope.RegisterName("_entityBrowserCtl", _entityBrowserCtl);
            if (_entityBrowserCtl.StyleId == null) _entityBrowserCtl.StyleId = "_entityBrowserCtl";
            nameScope.RegisterName("TypesList", TypesList);
            if (TypesList.StyleId == null) TypesList.StyleId = "TypesList";
            ctl = this;

            Content = rootGrid;
        }
    }
}
