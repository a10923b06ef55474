using System.Collections.Generic;
using Lantedor.Mobile.Interfaces;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Widgets.Views
{
    public abstract partial class Widget : ExtendedContentView, IWidget, IWidgetView
    {
        #region Attributes

        /// <summary>
        /// Represents the default value for the height of the quick task panel.
        /// </summary>
        public const double DefaultQuickTaskHeight = 122;

        /// <summary>
        /// Stays null until a binding context that implements IWidgetViewModel arrives. Members
        /// that forward to ViewModel need it to be set first.
        /// </summary>
        private IWidgetViewModel _viewModel;
        #endregion Attributes

        #region Public properties

        /// <summary>
        /// Gets a value that determines whether widget can execute its main action or not.
        /// </summary>
        public bool CanExecuteAction => ViewModel.CanExecuteAction;

        /// <summary>
        /// Gets a value that determines whether widget support full screen in its details or not.
        /// </summary>
        public bool IsFullScreenSupported => ViewModel.IsFullScreenSupported;

        /// <summary>
        /// Gets the views of the sub-widgets.
        /// </summary>
        public IList<View> Items => _widgetsItemsControl?.Items ?? new List<View>();

        /// <summary>
        /// The additional header content
        /// </summary>
        public static readonly BindableProperty AdditionalHeaderContentProperty = BindableProperty.Create(nameof(AdditionalHeaderContent), typeof(View), typeof(Widget));

        /// <summary>
        /// The quick task content
        /// </summary>
        public static readonly BindableProperty QuickTaskContentProperty = BindableProperty.Create(nameof(QuickTaskContent), typeof(View), typeof(Widget));

        /// <summary>
        /// The quick task height
        /// </summary>
        public static readonly BindableProperty QuickTaskHeightProperty =
            BindableProperty.Create(nameof(QuickTaskHeight), typeof(double), typeof(Widget), DefaultQuickTaskHeight, propertyChanged: OnPropertyQuickTaskHeightChanged);

        /// <summary>
        /// The default quick task margin
        /// </summary>
        public static readonly BindableProperty QuickTaskMarginProperty = BindableProperty.Create(nameof(QuickTaskMargin), typeof(Thickness), typeof(Widget), new Thickness(12, 16, 12, 12));

        /// <summary>
        /// The details view
        /// </summary>
        public static readonly BindableProperty DetailsContentProperty = BindableProperty.Create(nameof(DetailsContent), typeof(View), typeof(Widget));

        /// <summary>
        /// Details Content Margin
        /// </summary>
        public static readonly BindableProperty DetailsContentMarginProperty =
            BindableProperty.Create(nameof(DetailsContentMargin), typeof(Thickness), typeof(Widget), new Thickness(12, 4, 12, 16));

        /// <summary>
        /// The header icon glyph
        /// </summary>
        public static readonly BindableProperty HeaderIconProperty = BindableProperty.Create(nameof(HeaderIcon), typeof(Enums.Icons), typeof(Widget), default(Enums.Icons));

        /// <summary>
        /// The header icon content
        /// </summary>
        public static readonly BindableProperty HeaderIconContentProperty = BindableProperty.Create(nameof(HeaderIconContent), typeof(View), typeof(Widget));

        /// <summary>
        /// The is content visible property
        /// </summary>
        public static readonly BindableProperty IsContentVisibleProperty = BindableProperty.Create(nameof(IsContentVisible), typeof(bool), typeof(Widget), true);

        /// <summary>
        /// The is details container visible property
        /// </summary>
        public static readonly BindableProperty IsDetailsContainerVisibleProperty = BindableProperty.Create(nameof(IsDetailsContainerVisible), typeof(bool), typeof(Widget), false);

        /// <summary>
        /// The is quick task container visible property
        /// </summary>
        public static readonly BindableProperty IsQuickTaskContainerVisibleProperty = BindableProperty.Create(nameof(IsQuickTaskContainerVisible), typeof(bool), typeof(Widget), true);

        /// <summary>
        /// The is additional header container visible property
        /// </summary>
        public static readonly BindableProperty IsAdditionalHeaderContainerVisibleProperty = BindableProperty.Create(nameof(IsAdditionalHeaderContainerVisible), typeof(bool), typeof(Widget), true);

        /// <summary>
        /// The is header icon content visible property
        /// </summary>
        public static readonly BindableProperty IsHeaderIconContentVisibleProperty = BindableProperty.Create(nameof(IsHeaderIconContentVisible), typeof(bool), typeof(Widget), false);

        /// <summary>
        /// The is last widget
        /// </summary>
        public static readonly BindableProperty IsLastWidgetProperty = BindableProperty.Create(nameof(IsLastWidget), typeof(bool), typeof(Widget), false);

        /// <summary>
        /// The show details in compact mode
        /// </summary>
        public static readonly BindableProperty ShowDetailsInCompactModeProperty = BindableProperty.Create(nameof(ShowDetailsInCompactMode), typeof(bool), typeof(Widget), false);

        /// <summary>
        /// Defines if the widgets has extra options
        /// </summary>
        public static readonly BindableProperty HasExtraOptionsProperty = BindableProperty.Create("HasExtraOptions", typeof(bool), typeof(Widget), false);

        /// <summary>
        /// The additional header content
        /// </summary>
        public View AdditionalHeaderContent
        {
            get => (View)GetValue(AdditionalHeaderContentProperty);
            set => SetValue(AdditionalHeaderContentProperty, value);
        }

        /// <summary>
        /// The header icon glyph
        /// </summary>
        public Enums.Icons HeaderIcon
        {
            // Drawn as a glyph through the icon converter, and only while
            // IsHeaderIconContentVisible is false. The glyph and HeaderIconContent share one grid
            // column, so only one of them shows.
            get => (Enums.Icons)GetValue(HeaderIconProperty);
            set => SetValue(HeaderIconProperty, value);
        }

        /// <summary>
        /// The header icon content
        /// </summary>
        public View HeaderIconContent
        {
            get => (View)GetValue(HeaderIconContentProperty);
            set => SetValue(HeaderIconContentProperty, value);
        }

        /// <summary>
        /// The quick task content
        /// </summary>
        public View QuickTaskContent
        {
            get => (View)GetValue(QuickTaskContentProperty);
            set => SetValue(QuickTaskContentProperty, value);
        }

        /// <summary>
        /// Height of quick task elements of this widget. Default value = 122
        /// </summary>
        public double QuickTaskHeight
        {
            // Changing this asks the view model to invalidate layout, but only when it is a
            // WidgetViewModel. It is also the base of GetDesiredHeight.
            get => (double)GetValue(QuickTaskHeightProperty);
            set => SetValue(QuickTaskHeightProperty, value);
        }

        /// <summary>
        /// Margin of the quick task container.  Default value = new Thickness(12, 16, 12, 12)
        /// </summary>
        public Thickness QuickTaskMargin
        {
            // Not counted in GetDesiredHeight, which uses QuickTaskHeight alone.
            get => (Thickness)GetValue(QuickTaskMarginProperty);
            set => SetValue(QuickTaskMarginProperty, value);
        }

        /// <summary>
        /// The details widget view
        /// </summary>
        public View DetailsContent
        {
            get => (View)GetValue(DetailsContentProperty);
            set => SetValue(DetailsContentProperty, value);
        }

        /// <summary>
        /// Details Margin
        /// </summary>
        public Thickness DetailsContentMargin
        {
            get => (Thickness)GetValue(DetailsContentMarginProperty);
            set => SetValue(DetailsContentMarginProperty, value);
        }

        /// <summary>
        /// Determines whether the bottom content should be visible or not.
        /// </summary>
        public bool IsContentVisible
        {
            get => (bool)GetValue(IsContentVisibleProperty);
            set => SetValue(IsContentVisibleProperty, value);
        }

        /// <summary>
        /// Determines whether the details container should be visible or not.
        /// </summary>
        public bool IsDetailsContainerVisible
        {
            // PreSlide and ForceDetailsVisible only ever set this to true. Nothing in this class
            // hides the details again.
            get => (bool)GetValue(IsDetailsContainerVisibleProperty);
            set => SetValue(IsDetailsContainerVisibleProperty, value);
        }

        /// <summary>
        /// Determines whether the header icon content should be visible or not.
        /// </summary>
        public bool IsHeaderIconContentVisible
        {
            // Chooses between the glyph and the custom icon content. Either one also needs the
            // view model's IsHeaderIconVisible to be true.
            get => (bool)GetValue(IsHeaderIconContentVisibleProperty);
            set => SetValue(IsHeaderIconContentVisibleProperty, value);
        }

        /// <summary>
        /// Determines whether the quick task container should be visible or not.
        /// </summary>
        public bool IsQuickTaskContainerVisible
        {
            get => (bool)GetValue(IsQuickTaskContainerVisibleProperty);
            set => SetValue(IsQuickTaskContainerVisibleProperty, value);
        }

        /// <summary>
        /// Determines whether the additional header container should be visible or not.
        /// </summary>
        public bool IsAdditionalHeaderContainerVisible
        {
            get => (bool)GetValue(IsAdditionalHeaderContainerVisibleProperty);
            set => SetValue(IsAdditionalHeaderContainerVisibleProperty, value);
        }

        /// <summary>
        /// Determines whether the widget is the last one.
        /// </summary>
        public bool IsLastWidget
        {
            get => (bool)GetValue(IsLastWidgetProperty);
            set => SetValue(IsLastWidgetProperty, value);
        }

        /// <summary>
        /// Set to true to show the widget details in compact mode.
        /// </summary>
        public bool ShowDetailsInCompactMode
        {
            get => (bool)GetValue(ShowDetailsInCompactModeProperty);
            set => SetValue(ShowDetailsInCompactModeProperty, value);
        }

        /// <summary>
        /// Gets or Sets whether the widget is a standalone to the drawerservice
        /// </summary>
        public bool IsStandAlone
        {
            // Not stored on the view, so reading or writing this before a view model is set
            // throws.
            get => ViewModel.IsStandAlone;
            set => ViewModel.IsStandAlone = value;
        }

        /// <summary>
        /// Gets the content view.
        /// </summary>
        public virtual object View => this;

        /// <summary>
        /// Gets or sets the current widget ViewModel.
        /// </summary>
        public IWidgetViewModel ViewModel
        {
            get => _viewModel;
            protected set
            {
                // The content containers bind their BindingContext to the widget itself, so the
                // hosted views would inherit the widget. Setting the context here gives them the
                // view model instead. A view assigned after this setter runs keeps the inherited
                // widget context.
                _viewModel = value;
                if (HeaderIconContent != null)
                    HeaderIconContent.BindingContext = value;
                if (AdditionalHeaderContent != null)
                    AdditionalHeaderContent.BindingContext = value;
                if (QuickTaskContent != null)
                    QuickTaskContent.BindingContext = value;
                if (DetailsContent != null)
                    DetailsContent.BindingContext = value;

                // The value is dereferenced, so a null view model throws. This can only open the
                // details, and only when there is details content to show.
                if (value.ForceDetailsVisible && DetailsContent != null)
                    IsDetailsContainerVisible = true;

                // Only valid because InitializeComponent in the constructor has already created
                // _scrollView.
                _viewModel.ScrollView = _scrollView;
                
                // Called last so that overrides see the contents, the details flag and the scroll
                // view already wired.
                OnViewModelChanged();
            }
        }
        #endregion

        #region Constructor

        protected Widget()
        {
            // Must run first, because it creates the named elements such as _scrollView and
            // _widgetsItemsControl that the other members use.
            InitializeComponent();

            // Default background color should make stuff seethrough
            BackgroundColor = Color.Transparent;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Method called before a widget goes in preview or desktop mode.
        /// </summary>
        public virtual bool PreSlide(DrawerState neededState)
        {
            // The details container is made visible only when the view model accepts the slide. It
            // is never hidden here, and the view model's answer is returned unchanged.
            if (ViewModel.PreSlide(neededState))
            {
                IsDetailsContainerVisible = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Method called after a widget goes in preview or desktop mode.
        /// </summary>
        public virtual bool PostSlide(DrawerState neededState)
        {
            // The view model's own result is ignored. This method always returns false.
            ViewModel.PostSlide(neededState);
            return false;
        }

        /// <summary>
        /// Executes whatever the currently defined action for the widget.
        /// </summary>
        /// <returns>True if the action was executed, false otherwise.</returns>
        public virtual bool ExecuteAction()
        {
            return ViewModel.ExecuteAction();
        }

        /// <summary>
        /// Calculate the current height of the widget depending it's state.
        /// </summary>
        protected internal virtual double GetDesiredHeight(DrawerState state)
        {
            // The state argument is not used. The result is QuickTaskHeight plus the sub-widget
            // adjustments. For example, 122 + 20 + 30 = 172 for two sub-widgets. With no
            // sub-widgets it is just QuickTaskHeight.
            int height = 0;
            
            foreach (var item in ViewModel.WidgetViewModels)
            {
                height += item.HeightAdjustementAsSubWidget;
            }

            return QuickTaskHeight+height;
        }

        /// <summary>
        /// Has its binding context set, set on the BindingContextChanged override
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            // Any other kind of context leaves the previous ViewModel in place. The ViewModel is
            // assigned before the base call, so BindingContextChanged subscribers already see the
            // new view model.
            if (BindingContext is IWidgetViewModel widgetViewModel)
            {
                ViewModel = widgetViewModel;
            }

            base.OnBindingContextChanged();
        }

        /// <summary>
        /// Called when <see cref="QuickTaskHeight"/> is changing.
        /// </summary>
        private void OnQuickTaskHeightChanged()
        {
            (_viewModel as ViewModels.WidgetViewModel)?.OnInvalidateLayout();
        }

        /// <summary>
        /// Method called once the ViewModel of the widget gets set for opt-in refresh.
        /// </summary>
        protected virtual void OnViewModelChanged()
        {
        }

        #region Bindable Properties Callbacks

        /// <summary>
        /// Called when <see cref="QuickTaskHeightProperty"/> has changed.
        /// </summary>
        /// <param name="bindable">Changed object</param>
        /// <param name="oldValue">Previous value</param>
        /// <param name="newValue">New value</param>
        private static void OnPropertyQuickTaskHeightChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as Widget)?.OnQuickTaskHeightChanged();
        }
        #endregion Bindable Properties Callbacks
        #endregion
    }
}
