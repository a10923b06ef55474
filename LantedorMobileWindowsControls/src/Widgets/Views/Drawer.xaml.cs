/*
 * Slides a panel (_mainGrid) up and down by its TranslationY between three DrawerState positions:
 * Hidden, Compact and FullScreen. Slides can be requested by view model events, a double tap or
 * pan on the gripper frame, item changes and the public swipe and close methods, and most of these
 * go through SlideAsync. SlideAsync asks the widgets' PreSlide whether to go ahead, gets the
 * target from GetTranslationY and animates there. It then records the new state and either runs a
 * queued slide or calls PostTranslation, which publishes DrawerHeight, updates the view model and
 * raises SlideFinished. _slideInProgress, _currentState and the pan fields are shared by all of
 * these paths, and Destroy removes the handlers the constructor adds.
 */
using System;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Generic;
using Lantedor.Enums;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.UI.Core.Effects;
using Lantedor.Mobile.Windows.Controls.Controls;
using Lantedor.Mobile.Windows.Controls.Widgets.ViewModels;
using Lantedor.Workspace.Components.Widgets;
using Plugin.Clipboard;
using Xamarin.Forms;
using Lantedor.Mobile.Core.Mvvm;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;
using DependencyService = Xamarin.Forms.DependencyService;
using Lantedor.Mobile.Windows.Controls.Helpers;

namespace Lantedor.Mobile.Windows.Controls.Widgets.Views
{
    public partial class Drawer : ExtendedContentView, IDrawer
    {
        #region Attributes

        // Min ratio height not showing widget content
        private double CompactNoContentHeightRatio = 0.25;
        /// <summary>
        /// NaN means no drag start is recorded. The first vertical pan update stores the grid's
        /// TranslationY here, and PostTranslation clears it only when the drawer lands in Compact.
        /// </summary>
        private double _originTranslationY = double.NaN;
        /// <summary>
        /// Length passed to both the slide animation in SlideAsync and the overlay fade in
        /// FadeToBlack.
        /// </summary>
        private uint _animationSpeed = 250;

        private readonly Easing _animationEasing = Easing.SinInOut;

        /// <summary>
        /// When this has a value after an animation ends, SlideAsync clears it and runs that slide
        /// instead of PostTranslation, so each queued slide runs once.
        /// </summary>
        private DrawerState? _delayedSlide;
        /// <summary>
        /// Target state of the running slide; a value means an animation is under way. SlideAsync
        /// copies it into _currentState when the animation returns, and Compact, Hide and
        /// OnViewModelInvalidateLayout clear it.
        /// </summary>
        private DrawerState? _slideInProgress;

        /// <summary>
        /// Set by SlideAsync only after its animation, and directly by Compact and Hide, so during
        /// a slide it still holds the starting state.
        /// </summary>
        private DrawerState _currentState;

        /// <summary>
        /// Set when a single pan update moves more than 250 units vertically, so OnPanned accepts a
        /// short fast flick as a full drag.
        /// </summary>
        private bool _highVelocity;
        /// <summary>
        /// Direction of the most recent pan update only, not of the whole drag; OnPanned resets it
        /// in its finally block.
        /// </summary>
        private bool _isSlidingDown;
        /// <summary>
        /// Once one of these two flags is set, it locks the gesture to that axis until OnPanned
        /// resets both.
        /// </summary>
        private bool _isSlidingHorizontally;
        private bool _isSlidingVertically;

        private bool _isScrolling;
        /// <summary>
        /// Becomes true on the first running pan update; OnPanned ignores a completion that arrives
        /// while it is false.
        /// </summary>
        private bool _isPanning;

        /// <summary>
        /// ContentHeight recorded on the way to Compact or FullScreen. Hidden uses the larger of
        /// this and the current height, for example 800 recorded and 600 now gives a target of 800.
        /// </summary>
        private double _lastContentHeight;

        /// <summary>
        /// The gesture reports cumulative totals, so these keep the last totals and deltas to turn
        /// each update into a per-update move; they are zeroed when a pan starts.
        /// </summary>
        private double _previousTotalY;
        private double _previousTotalX;
        private double _previousDeltaY;
        private double _previousDeltaX;

        /// <summary>
        /// DoubleTap command
        /// </summary>
        private ActionCommand<TouchArgs> _onDoubleTapCommand;

        #endregion

        #region properties

        /// <summary>
        /// Gets how to insert a widget
        /// </summary>
        public static readonly BindableProperty InsertModeProperty =
            BindableProperty.Create(nameof(InsertMode), typeof(WidgetInsertMode), typeof(Drawer),
                    default(WidgetInsertMode));

        /// <summary>
        /// When true, GetTranslationY adds 34 to its result and the scroll back to the top after a
        /// slide targets -34 instead of 0.
        /// </summary>
        public bool ApplyBottomPadding = false;

        /// <summary>
        /// Gets how to insert a widget
        /// </summary>
        public WidgetInsertMode InsertMode
        {
            get => (WidgetInsertMode)GetValue(InsertModeProperty);
            set => SetValue(InsertModeProperty, value);
        }

        public DrawerState CurrentState => _currentState;

        /// <summary>
        /// Gets is the drawer is in edit mode
        /// </summary>
        public static readonly BindableProperty IsInEditModeProperty =
            BindableProperty.Create(nameof(IsInEditMode), typeof(bool), typeof(Drawer), false);

        /// <summary>
        /// Gets is in the manage display mode.
        /// </summary>
        public bool IsInEditMode
        {
            get => (bool)GetValue(IsInEditModeProperty);
            set => SetValue(IsInEditModeProperty, value);
        }

        /// <summary>
        /// Gets the drawer heigth property.
        /// </summary>
        public static readonly BindableProperty DrawerHeightProperty =
            BindableProperty.Create(nameof(DrawerHeight), typeof(double), typeof(Drawer), 0d);

        /// <summary>
        /// Gets the drawer height property.
        /// </summary>
        public double DrawerHeight
        {
            get => (double)GetValue(DrawerHeightProperty);
            set => SetValue(DrawerHeightProperty, value);
        }

        /// <summary>
        /// Height is negative before the content view has been laid out, and in that case the main
        /// page height is used instead.
        /// </summary>
        private double ContentHeight => _mainContent.Height >= 0 ? _mainContent.Height : Application.Current.MainPage.Height;

        /// <summary>
        /// The change callback copies each non-null value into the _mainContent container.
        /// </summary>
        public static readonly BindableProperty MainContentProperty =
            BindableProperty.Create(nameof(MainContent), typeof(View), typeof(Drawer), null, BindingMode.OneWay, null,
                OnPropertyMainContentChanged);


        /// <summary>
        /// Gets or sets the drawer MainContent
        /// </summary>
        public View MainContent
        {
            get => (View)GetValue(MainContentProperty);
            set => SetValue(MainContentProperty, value);
        }

        /// <summary>
        /// Gets is the drawer destroyed
        /// </summary>
        public bool IsDestroyed { get; private set; }

        #endregion

        #region event

        public event EventHandler SlideStarted;

        public event EventHandler SlideFinished;

        public event EventHandler PanStarted;

        public event EventHandler PanFinished;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public Drawer()
        {
            InitializeComponent();

            VerticalOptions = LayoutOptions.FillAndExpand;
            BackgroundColor = Color.Transparent;

            // The drawer is sized to the full content height, and only the inner grid's
            // translation decides how much of it shows.
            HeightRequest = ContentHeight;
            DrawerHeight = 0;

            ///Drawer Viewmodel specific binding
            if (BindingContext is DrawerViewModel viewModel)
            {
                // Destroy removes exactly these five handlers, so it must be updated whenever one
                // is added here.
                viewModel.DrawerCloseRequested += OnViewModelDrawerCloseRequested;
                viewModel.InvalidateLayout += OnViewModelInvalidateLayout;
                viewModel.WidgetReady += OnViewModelWidgetReady;
                viewModel.DrawerStateRequested += OnViewModelStateRequested;
                viewModel.DrawerPlaceholderRequested += OnViewModelPlaceholderRequested;

                // OneWayToSource pushes DrawerHeight and IsVisible into the view model. The
                // binding source is the drawer itself, so the paths go through BindingContext,
                // while MainContent is bound both ways.
                var bindingHeight = new Binding("BindingContext.Height", BindingMode.OneWayToSource, null, null, null, this);
                SetBinding(DrawerHeightProperty, bindingHeight);

                var bindingVisiblity = new Binding("BindingContext.IsVisible", BindingMode.OneWayToSource, null, null, null, this);
                SetBinding(IsVisibleProperty, bindingVisiblity);

                var bindingMainContent = new Binding("BindingContext.MainContent", BindingMode.TwoWay, null, null, null, this);
                SetBinding(MainContentProperty, bindingMainContent);
            }

            // Pan and double tap are attached only to the gripper frame, so drags on the widget
            // content do not move the drawer through this handler.
            PanEffect.SetPanUpdatedCommand(_gripperFrame, new ActionCommand<PanUpdatedEventArgs>(OnPanUpdated));

            _onDoubleTapCommand = new ActionCommand<TouchArgs>(ExecuteOnDoubleTapCommand);
            MultiTapEffect.SetDoubleTapCommand(_gripperFrame, _onDoubleTapCommand);

            // Hide is posted to the main thread, so the drawer starts hidden: the grid is
            // translated by ContentHeight and DrawerHeight becomes grid height minus that.
            Device.BeginInvokeOnMainThread(Hide);

            // Removed again in Destroy.
            _widgetsItemsControl.ItemViewsChanged += OnWidgetControlItemViewsChanged;
        }

        private async void OnWidgetControlItemViewsChanged(object sender, EventArgs e)
        {
            // Waits 200 ms, then slides to the current state again so the target translation is
            // recomputed from the new widget heights.
            await Task.Delay(200);
            await SlideAsync(CurrentState, false);
        }

        private async void ExecuteOnDoubleTapCommand(TouchArgs obj)
        {
            try
            {
                // If current state is fullscreen, we swipe down.
                // Or if the current state is compact, and we can't show the action widget,
                // and the action widget is in a container, we try to swipe up.
                if (_currentState == DrawerState.FullScreen ||
                    (!CanExecuteActionWidget() && SupportsFullScreenWidget()))
                {
                    // Any state other than FullScreen, Hidden included, goes to FullScreen when
                    // the condition holds; passing true selects SinOut easing for a user-driven
                    // slide.
                    await SlideAsync(_currentState == DrawerState.FullScreen ? DrawerState.Compact : DrawerState.FullScreen, true);
                }
            }
            catch (Exception ex)
            {
                Application.Current.Trace("Debug", "An error has occurred after double tapping drawer", ex, this);
            }
        }

        private void OnPanUpdated(PanUpdatedEventArgs e)
        {
            // Completed and Canceled are both handled in OnPanned, so a cancelled drag still
            // settles in a state.
            if (e.StatusType == GestureStatus.Completed || e.StatusType == GestureStatus.Canceled)
            {
                OnPanned();
            }
            else if (e.StatusType == GestureStatus.Running)
            {
                OnPanning(e);
            }
            else if (e.StatusType == GestureStatus.Started)
            {
                // Zeroing the accumulators at start makes the first update's delta equal its
                // reported total.
                _previousTotalX = 0;
                _previousTotalY = 0;
                _previousDeltaY = 0;
                _previousDeltaX = 0;
            }
        }

        public void Destroy()
        {
            try
            {
                // Clearing the gesture commands stops pan and double-tap callbacks from reaching a
                // destroyed drawer.
                MultiTapEffect.SetDoubleTapCommand(_gripperFrame, null);
                PanEffect.SetPanUpdatedCommand(_gripperFrame, null);

                if (BindingContext is DrawerViewModel viewModel)
                {
                    viewModel.DrawerCloseRequested -= OnViewModelDrawerCloseRequested;
                    viewModel.InvalidateLayout -= OnViewModelInvalidateLayout;
                    viewModel.WidgetReady -= OnViewModelWidgetReady;
                    viewModel.DrawerStateRequested -= OnViewModelStateRequested;
                    viewModel.DrawerPlaceholderRequested -= OnViewModelPlaceholderRequested;
                }

                if (_widgetsItemsControl != null)
                    _widgetsItemsControl.ItemViewsChanged -= OnWidgetControlItemViewsChanged;
            }
            finally
            {
                // The finally block sets the flag even if removing a handler throws.
                IsDestroyed = true;
            }
        }

        private async void OnViewModelStateRequested(object sender, DrawerState e)
        {
            var items = _widgetsItemsControl.Items;
            // If current state is compact and we re-emit a compact event, drawer inside of the compact could be hidden
            if (CurrentState == DrawerState.Compact && e == DrawerState.Compact)
            {
                var widgets = items?.Where(x => x is Widget).Cast<Widget>().ToList();
                var widget = widgets?.FirstOrDefault();
                var finalTranslationY = 0D;
                if (widget != null)
                {
                    // For a repeated Compact request, this uses the first Widget's compact height
                    // as the visible height, or 0 when there is none.
                    finalTranslationY = widget.GetDesiredHeight(DrawerState.Compact);
                }

                var displayInfoService = DependencyService.Get<IDeviceDisplayInfoService>();
                // In landscape the main content width minus 80 is used as the height. In portrait,
                // ContentHeight 800 and a compact height of 200 move the grid to 600.
                var height = displayInfoService.CurrentDisplayInfo.Orientation == DisplayOrientation.Landscape
                    ? _mainContent.Width - 80
                    : ContentHeight;
                // This moves the grid directly: it does not change state, call PreSlide or
                // PostTranslation, or raise any slide events.
                await AnimationHelper.TranslateToAsync(_mainGrid, 0, height - finalTranslationY, 250);

                return;
            }

            // Any other request slides only when the items control has at least one item.
            if (items != null && items.Count > 0)
            {
                await SlideAsync(e);
            }
        }

        private async void OnViewModelPlaceholderRequested(object sender, EventArgs e)
        {
            await SlideAsync(DrawerState.Compact);
        }

        public async Task<bool> SwipeUpAsync()
        {
            // Returns false when a widget's PreSlide refuses the slide; otherwise returns the
            // animation's result.
            return await SlideAsync(DrawerState.FullScreen);
        }

        public async Task<bool> SwipeDownAsync()
        {
            var result = true;
            // FullScreen goes to Compact and Compact closes. From Hidden nothing happens, and the
            // result stays true in both of the last two cases.
            if (_currentState == DrawerState.FullScreen)
            {
                result = await SlideAsync(DrawerState.Compact);
            }
            else if (_currentState == DrawerState.Compact)
            {
                await CloseDrawerAsync();
            }

            return result;
        }

        public async Task CloseAsync(bool fromUser = false)
        {
            // Unlike CloseDrawerAsync, this does not notify the view model and runs even while a
            // slide is in progress, since SlideAsync cancels that animation.
            await SlideAsync(DrawerState.Hidden, fromUser);
        }

        /// <summary>
        /// Gets the translation y.
        /// </summary>
        /// <value>The translat y.</value>
        private double GetTranslationY(DrawerState neededState)
        {
            // Target TranslationY for _mainGrid: 0 shows the whole grid and ContentHeight pushes
            // it fully below. The method also records _lastContentHeight, resets the items control
            // HeightRequest and, when the drawer is Hidden, first moves the grid to the bottom.
            var translationY = ContentHeight;
            var yTarget = 0d;
            double widgetTopHeight;
            double drawerContentHeight;

            switch (neededState)
            {
                case DrawerState.FullScreen:
                    {
                        _lastContentHeight = ContentHeight;
                        var widget = _widgetsItemsControl?.Items?.FirstOrDefault() as Widget;
                        // With no widget it returns early at 75% of the height (800 gives 600),
                        // without bottom padding and without resetting HeightRequest.
                        if (widget == null) return ContentHeight * (1 - CompactNoContentHeightRatio);

                        // Top part = the widget's quick task height, plus its details height, plus
                        // the quick task height of each nested widget whose quick task or details
                        // container is visible; the rest of the height is the drawer content.
                        widgetTopHeight = widget.QuickTaskHeight + (widget.DetailsContent != null ? widget.DetailsContent.Height : 0) + widget.Items.Sum(view =>
                        {
                            if (view is Widget nestedWidget)
                                if (nestedWidget.IsQuickTaskContainerVisible || nestedWidget.IsDetailsContainerVisible)
                                    return nestedWidget.QuickTaskHeight;
                            return 0;
                        });
                        drawerContentHeight = ContentHeight - widgetTopHeight;

                        // At least 16 units are kept for the content part: ContentHeight 800 with
                        // a top part of 790 gives 10, which is raised to 16.
                        if (drawerContentHeight < 16)
                        {
                            drawerContentHeight = 16;
                            widgetTopHeight = ContentHeight - 16;
                        }

                        // With several items, the grid rises to 0 when SupportsFullScreenWidget
                        // holds, which it does whenever more than one item is a Widget. With one
                        // item, it rises to 0 only if that widget can run its action. Otherwise it
                        // stops at drawerContentHeight: top 300 of 800 gives 500, leaving the top
                        // 300 visible.
                        if (_widgetsItemsControl?.Items?.Count > 1)
                        {
                            yTarget = SupportsFullScreenWidget()
                                ? 0
                            // The translation for main ( multiple widgets ) should be always compact without checking QuickTaskMode value ( true / false )
                            : drawerContentHeight;
                        }
                        else
                        {
                            yTarget = CanExecuteActionWidget()
                                ? 0
                                : drawerContentHeight;
                        }

                        _widgetsItemsControl.HeightRequest = -1;

                        if (CurrentState == DrawerState.Hidden)
                        {
                            // Placing the grid at the bottom when the drawer is hidden makes the
                            // animation start from off-screen.
                            _mainGrid.TranslationY = translationY;
                        }

                        break;
                    }
                case DrawerState.Compact:
                    {
                        _lastContentHeight = ContentHeight;
                        yTarget = GetCompactTranslation();
                        _widgetsItemsControl.HeightRequest = -1;

                        if (CurrentState == DrawerState.Hidden)
                        {
                            _mainGrid.TranslationY = translationY;
                        }

                        break;
                    }
                case DrawerState.Hidden:
                    {
                        // Hidden goes below the larger of the recorded and current heights, and
                        // the recorded height is then cleared for the next opening.
                        yTarget = ( _lastContentHeight > ContentHeight) ? _lastContentHeight : ContentHeight;
                        _lastContentHeight = 0;

                        // Reset widgetsItemsControl height request
                        _widgetsItemsControl.HeightRequest = -1;

                        break;
                    }
            }

            // The fixed 34 offset applies to every state handled by the switch.
            return yTarget + (ApplyBottomPadding ? 34 : 0);
        }

        /// <summary>
        /// ContentHeight minus the first Widget's compact height, floored at 0: 800 - 200 gives
        /// 600, and a compact height of 900 gives 0. With no widget it is 75% of ContentHeight;
        /// Compact() uses this too.
        /// </summary>
        private double GetCompactTranslation()
        {
            var translationY = ContentHeight;

            var widget = _widgetsItemsControl.Items?.Where(e => e is Widget).ToList().FirstOrDefault();
            if (widget != null)
            {
                translationY -= ((Widget)widget).GetDesiredHeight(DrawerState.Compact);
                if (translationY < 0)
                    translationY = 0;
            }
            else
            {
                translationY *= (1d - CompactNoContentHeightRatio);
            }
            return translationY;
        }


        private void PostTranslation()
        {
            try
            {
                // Visible part of the grid: height 800 with translation 600 gives a DrawerHeight
                // of 200, which the binding passes to the view model.
                DrawerHeight = _mainGrid.Height - _mainGrid.TranslationY;

                // Reset ViewModel booleans
                var viewModel = BindingContext as DrawerViewModel;

                switch (_currentState)
                {
                    case DrawerState.Hidden:
                        // Only the Hidden landing resets the view model and marks it not shown.
                        viewModel.Reset();
                        viewModel.IsShown = false;
                        break;

                    case DrawerState.FullScreen:
                        // There is an action widget in the list and it is the first widget in the list - we invoke it
                        if (OnSlideUpExecuteActionWidget())
                        {
                            // Compact after 1sec
                            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                            {
                                // Compact() moves the grid without animation, and returning false
                                // stops the timer after its single tick.
                                Compact();
                                return false;
                            });
                        }

                        PostSlideWidgets(DrawerState.FullScreen);
                        // Scrolling is turned on only on landing in FullScreen; while it is on,
                        // OnPanning lets upward drags scroll the content instead of moving the
                        // drawer.
                        _widgetsScrollView.ScrollEnabled = true;
                        viewModel.IsShown = true;
                        break;

                    case DrawerState.Compact:
                        viewModel.RaiseDrawerShown();
                        // In Compact the scroll view is locked, so every drag on the gripper moves
                        // the drawer.
                        _widgetsScrollView.ScrollEnabled = false;
                        break;
                }

                if (!double.IsNaN(_originTranslationY) && _currentState == DrawerState.Compact)
                {
                    // The drag origin is cleared only when landing in Compact. After any other
                    // landing the old origin stays, and the next pan does not record a new one or
                    // raise PanStarted.
                    _originTranslationY = double.NaN;
                }

                SlideFinished?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                Application.Current.Trace("Debug", "An error has occurred after drawer animation", ex, this);
            }
        }

        private async Task<bool> SlideAsync(DrawerState neededState, bool fromUser = false)
        {
            // The starting state is kept so the scroll-to-top further down runs only when the
            // drawer enters Compact or FullScreen from another state.
            var initialState = CurrentState;
    
            if (_slideInProgress.HasValue)
            {
                // Stops the running animation. Because the field is then overwritten with the new
                // target, the state committed after either await is the newest request.
                _mainGrid.CancelAnimations();
            }

            _slideInProgress = neededState;

            // A refusal from PreSlideWidgets skips the animation and all events, leaves the state
            // unchanged and returns false.
            if (PreSlideWidgets(neededState))
            {
                SlideStarted?.Invoke(this, EventArgs.Empty);

                if (neededState == DrawerState.FullScreen && CanExecuteActionWidget())
                {
                    // The overlay darkens only for a FullScreen slide that will run the single
                    // widget's action; Compact, Hide and OnViewModelInvalidateLayout set it back
                    // to 0.
                    FadeToBlack();
                }

                var translation = GetTranslationY(neededState);

                // Easing.SinOut is used for user-driven slides and SinInOut for the others.
                var result = await AnimationHelper.TranslateToAsync(_mainGrid, 0, translation, _animationSpeed,
                     fromUser ? Easing.SinOut : _animationEasing);

                // If OnViewModelInvalidateLayout cleared the marker during the animation, the
                // state is not updated here.
                if (_slideInProgress.HasValue)
                {
                    _currentState = _slideInProgress.Value;
                }

                _slideInProgress = null;

                // A queued slide takes the place of PostTranslation, and that slide runs its own
                // PostTranslation when it ends.
                if (_delayedSlide.HasValue)
                {
                    var neededSlide = _delayedSlide.Value;
                    _delayedSlide = null;
                    await SlideAsync(neededSlide);
                }
                else
                {
                    PostTranslation();
                }

                // The 100 ms delay comes before the first widget view model's ScrollView is
                // scrolled back to the top; failures are only traced.
                if ((initialState != DrawerState.Compact && neededState == DrawerState.Compact) ||
                    (initialState != DrawerState.FullScreen && neededState == DrawerState.FullScreen))
                {
                    if (_widgetsItemsControl.ItemsSource is IEnumerable<IWidgetViewModel> widgets && widgets.Any())
                    {
                        var scrollView = widgets.FirstOrDefault()?.ScrollView;
                        if (scrollView != null)
                        {
                            try
                            {
                                await Task.Delay(100);
                                await scrollView.ScrollToAsync(0, ApplyBottomPadding ? -34 : 0, true);
                            }
                            catch (Exception e)
                            {
                                Application.Current.TraceLocal("An error has occurred while sliding drawer", e);
                            }
                        }
                    }
                }

                // This is the animation's result; the scroll step does not change it.
                return result;
            }

            // Cancel slide
            _slideInProgress = null;

            return false;
        }

        private bool PreSlideWidgets(DrawerState drawerState)
        {
            // The result is overwritten for each widget, so the last widget's answer decides; with
            // no Widget items it stays true.
            var result = true;

            var widgets = _widgetsItemsControl.Items?.Where(e => e is Widget).ToList();
            if (widgets != null)
            {
                foreach (var view in widgets)
                {
                    var widget = (Widget)view;
                    result = widget.PreSlide(drawerState);
                }
            }

            return result;
        }

        private void PostSlideWidgets(DrawerState drawerState)
        {
            // Only PostTranslation calls this, for FullScreen landings.
            var widgets = _widgetsItemsControl.Items?.Where(e => e is Widget).ToList();
            if (widgets != null)
            {
                foreach (var view in widgets)
                {
                    var widget = (Widget)view;
                    widget.PostSlide(drawerState);
                }
            }
        }

        private bool CanExecuteActionWidget()
        {
            var items = _widgetsItemsControl.Items;

            // More than one item rules out the action. Otherwise the result comes from the only
            // item, if it is a Widget.
            if (items?.Count > 1)
            {
                return false;
            }
            else
            {
                var widgets = items?.Where(e => e is Widget).ToList();
                var widget = widgets?.FirstOrDefault();
                if (widget is Widget widget2)
                {
                    return widget2.CanExecuteAction;
                }
            }

            return false;
        }

        private bool OnSlideUpExecuteActionWidget()
        {
            // Uses the same single-item rule as CanExecuteActionWidget. A true result from
            // ExecuteAction makes PostTranslation schedule a return to Compact.
            var items = _widgetsItemsControl.Items;

            if (items?.Count > 1)
            {
                return false;
            }

            var widgets = items?.Where(e => e is Widget).ToList();
            var widget = widgets?.FirstOrDefault();
            if (widget is Widget widget2)
            {
                return widget2.ExecuteAction();
            }

            return false;
        }

        private bool SupportsFullScreenWidget()
        {
            var widgets = _widgetsItemsControl.Items?.OfType<Widget>().ToList();
            // False when Items is null. Otherwise true if any Widget supports full screen or there
            // are two or more Widget items.
            return widgets != null && (widgets.Any(widget => widget.IsFullScreenSupported) || widgets.Count() > 1);
        }

        private async Task CloseDrawerAsync(bool fromUser = false)
        {
            (BindingContext as DrawerViewModel)?.RaiseDrawerClosed(false);

            // While another slide is running, only the view model is notified and that slide
            // carries on to its own target.
            if (!_slideInProgress.HasValue)
                await CloseAsync(fromUser);
        }

        private void FadeToBlack()
        {
            _overFrame.FadeTo(0.8, _animationSpeed, _animationEasing);
        }

        private async Task<bool> ExtendWidgetAsync()
        {
            var result = false;
            // Extends only while the drag is not heading down and the view model is not already
            // extended; callers slide to FullScreen when this returns true.
            if (!_isSlidingDown)
            {
                var viewModel = BindingContext as DrawerViewModel;
                if (viewModel != null && !viewModel.IsExtended)
                {
                    result = await viewModel.Extend();
                }
            }
            return result;
        }

        #endregion

        #region private methods

        private static void OnPropertyMainContentChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var drawer = bindable as Drawer;
            drawer?.OnMainContentChanged();
        }

        /// <summary>
        /// MainContent Changed event
        /// </summary>
        private void OnMainContentChanged()
        {
            // A null value leaves the previous content in place.
            if (MainContent != null)
                _mainContent.Content = MainContent;
        }

        private async void OnViewModelDrawerCloseRequested(object sender, EventArgs e)
        {
            try
            {
                // Goes through CloseDrawerAsync, so the view model is notified before the slide;
                // errors are traced instead of thrown from the async void handler.
                await CloseDrawerAsync();
            }
            catch (Exception ex)
            {
                Application.Current.Trace("Information", "An error has occurred while closing drawer", ex, this);
            }
        }

        private void OnViewModelInvalidateLayout(object sender, EventArgs e)
        {
            // Clearing the marker means the running slide will not commit its state, and the next
            // SlideAsync will not cancel the animation.
            if (_currentState == DrawerState.Compact)
            {
                _overFrame.Opacity = 0;
                _slideInProgress = null;
            }
        }

        private void OnViewModelWidgetReady(object sender, EventArgs e)
        {
            if (sender is DrawerViewModel viewModel)
            {
                // If the widget has extend mode open it
                if (viewModel.DrawerContext?.WidgetViewModels.Count > 0 && viewModel.DrawerContext.AutoBuildSecondaryWidgets)
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // When secondary widgets are built automatically, the drawer goes to
                        // FullScreen only if extending succeeds; otherwise it does not slide at
                        // all.
                        var result = await ExtendWidgetAsync();
                        if (result)
                        {
                            await SlideAsync(DrawerState.FullScreen);
                        }
                    });
                else
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // Without secondary widgets, a ready widget is shown in Compact.
                        await SlideAsync(DrawerState.Compact);
                    });
            }
        }

        /// <summary>
        /// Compact drawer.
        /// </summary>
        private void Compact()
        {
            // Unlike SlideAsync, this sets the state instantly, without animation, events,
            // PreSlide or PostTranslation.
            _overFrame.Opacity = 0;
            _slideInProgress = null;
            _currentState = DrawerState.Compact;
            _mainGrid.TranslationY = GetCompactTranslation();

            DrawerHeight = _mainGrid.Height - _mainGrid.TranslationY;
        }

        /// <summary>
        /// Hide drawer.
        /// </summary>
        private void Hide()
        {
            // Same immediate path as Compact, used at start-up; it leaves the grid at
            // ContentHeight and the published DrawerHeight at grid height minus that.
            _overFrame.Opacity = 0;
            _slideInProgress = null;
            _currentState = DrawerState.Hidden;
            _mainGrid.TranslationY = ContentHeight;

            DrawerHeight = _mainGrid.Height - _mainGrid.TranslationY;
        }

        private void OnButtonCloseTapped(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    (BindingContext as DrawerViewModel)?.RaiseDrawerClosed(false);

                    // Unlike CloseDrawerAsync, the button cancels a running animation and always
                    // slides to Hidden.
                    if (_slideInProgress.HasValue)
                    {
                        _mainGrid.CancelAnimations();
                    }

                    await CloseAsync();
                }
                catch (Exception ex)
                {
                    Application.Current.Trace("Information", "An error has occurred while closing drawer", ex, this);
                }
            });
        }

        private void OnPanning(PanUpdatedEventArgs e)
        {
            // The keyboard is hidden once per drag, on the first update.
            if(!_isPanning)
                DependencyService.Get<IKeyboardService>().HideKeyboard(); // Same behavior as drawer on desktop

            // Per-update movement = current total minus the total stored at the last handled
            // update.
            var vY = e.TotalY - _previousTotalY;
            var vX = e.TotalX - _previousTotalX;

            // Android provide total y : -36 1st event, -42 2nd, -47 after this values are : 0, 0 , 0,0,0,0.0
            if (Device.RuntimePlatform == "Android")
            {
                vY += _previousDeltaY;
                vX += _previousDeltaX;
            }

            // Direction comes from this update alone: a positive vY means the finger moved down.
            _isSlidingDown = vY > 0;

            _isPanning = true;

            // In FullScreen, a downward drag moves the drawer only when the content is at the top,
            // and an upward drag moves it only while scrolling is off. These returns skip storing
            // the totals, so the skipped movement is added to the next delta.
            if (CurrentState == DrawerState.FullScreen)
            {
                if (_isSlidingDown)
                {
                    if (!IsWidgetScrolledToTop())
                        return;
                }
                else if (_widgetsScrollView.ScrollEnabled)
                    return;

            }

            // Once the drawer takes the gesture, the content stops scrolling until a FullScreen
            // landing turns it back on.
            _widgetsScrollView.ScrollEnabled = false;

            // Resolve problem concerning widgets using ScrollView, the drawer dragging during scrolling
            // Allow the drawer dragging hotizontaly or vertically during all the move
            if (!_isSlidingHorizontally && (_isSlidingVertically || Math.Abs(vY) > Math.Abs(vX)))
            {
                _isSlidingVertically = true;
            }
            else if (!_isSlidingVertically && (_isSlidingHorizontally || Math.Abs(vY) < Math.Abs(vX)))
            {
                _isSlidingHorizontally = true;
                // After a drag is locked horizontally, every later update returns here and the
                // grid does not move.
                return;
            }

            _highVelocity = Math.Abs(vY) > 250;

            // Only the first vertical update of a drag records the origin and raises PanStarted.
            if (double.IsNaN(_originTranslationY))
            {
                _originTranslationY = _mainGrid.TranslationY;
                PanStarted?.Invoke(this, EventArgs.Empty);
            }

            // The grid follows the finger, so the drawer's position comes directly from the
            // accumulated deltas.
            _mainGrid.TranslationY += vY;

            _previousTotalY = e.TotalY;
            _previousTotalX = e.TotalX;
            _previousDeltaX = vX;
            _previousDeltaY = vY;
        }

        private async void OnPanned()
        {
            try
            {
                // Completions with no drag, or in FullScreen with scrolled content, are ignored.
                if (!_isPanning || (CurrentState == DrawerState.FullScreen && !IsWidgetScrolledToTop()))
                {
                    return;
                }

                _isPanning = _isScrolling = _isSlidingVertically = _isSlidingHorizontally = false;
                // A drag counts if it was fast or moved more than 100 from its origin: from 600,
                // ending at 450 (150) counts, while ending at 550 (50) just settles in Compact.
                var hasMinDelta = _highVelocity || Math.Abs(_mainGrid.TranslationY - _originTranslationY) > 100;
                _highVelocity = false;
                PanFinished?.Invoke(this, EventArgs.Empty);

                if (hasMinDelta)
                {
                    if (_mainGrid.TranslationY < _originTranslationY)
                    {
                        // Moved up: the drawer goes FullScreen if the last move was upward, it was
                        // not already FullScreen, the widgets accept and full screen or the action
                        // is available. Otherwise it goes to Compact when the last move was down
                        // or full screen is unsupported, and FullScreen in any other case.
                        if (!_isSlidingDown && _currentState != DrawerState.FullScreen && PreSlideWidgets(DrawerState.FullScreen) &&
                            (SupportsFullScreenWidget() || CanExecuteActionWidget()))
                            await SlideAsync(DrawerState.FullScreen, true);
                        else if (_isSlidingDown || (!_isSlidingDown && !SupportsFullScreenWidget()))
                            await SlideAsync(DrawerState.Compact, true);
                        else
                            await SlideAsync(DrawerState.FullScreen, true);

                        // Without a runnable action, it also tries to extend the widget, then
                        // slides to FullScreen on success unless the drawer is hidden.
                        if (!CanExecuteActionWidget())
                        {
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                var result = await ExtendWidgetAsync();
                                if (result && CurrentState != DrawerState.Hidden)
                                {
                                    await SlideAsync(DrawerState.FullScreen);
                                }
                            });
                        }
                    }
                    else if (_mainGrid.TranslationY > _originTranslationY)
                    {
                        // Moved down: from FullScreen, or when the final update moved up, it
                        // settles in Compact; otherwise the drawer closes and the view model is
                        // notified.
                        if (CurrentState == DrawerState.FullScreen || !_isSlidingDown)
                            await SlideAsync(DrawerState.Compact, true);
                        else
                            await CloseDrawerAsync(true);
                    }
                }
                else
                {
                    await SlideAsync(DrawerState.Compact, true);
                }
            }
            catch (Exception ex)
            {
                Application.Current.Trace("Debug", "An error has occurred after panning drawer", ex, this);
            }
            finally
            {
                // Runs after every return path, so the next drag starts with no downward
                // direction.
                _isSlidingDown = false;
            }
        }

        private bool IsWidgetScrolledToTop()
        {
            // The 0.1 tolerance treats tiny leftover offsets as being at the top.
            return _widgetsScrollView.ScrollY < 0.1;

        }

        private void _widgetsScrollView_Scrolled(object sender, ScrolledEventArgs e)
        {
            // The back and close buttons become invisible as soon as the content scrolls past 0.1,
            // and come back at the top.
            _backButton.Opacity = e.ScrollY > 0.1 ? 0 : 1;
            _closeButton.Opacity = e.ScrollY > 0.1 ? 0 : 1;
        }

        #endregion
    }
}
